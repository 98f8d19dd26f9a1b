// Stand-in for the Sirenix.Utilities collection helpers: adding many items to a hash set at once.
using System.Collections.Generic;

namespace Sirenix.Utilities
{
	public static class HashSetExtensions
	{
		public static void AddRange<T>(this HashSet<T> set, IEnumerable<T> items)
		{
			foreach (var item in items) set.Add(item);
		}
	}
}
