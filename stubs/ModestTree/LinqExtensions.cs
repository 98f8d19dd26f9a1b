// Stand-in for ModestTree's (Zenject's utility library) LINQ extensions.
using System.Collections.Generic;
using System.Linq;

namespace ModestTree
{
	public static class LinqExtensions
	{
		public static bool IsEmpty<T>(this IEnumerable<T> items) => !items.Any();
	}
}
