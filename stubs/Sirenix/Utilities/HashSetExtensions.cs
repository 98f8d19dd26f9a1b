// Stand-in for the Sirenix utilities' collection helpers: adds a range of items to a hash set.
using System.Collections.Generic;

namespace Sirenix.Utilities
{
	public static class HashSetExtensions
	{
		public static HashSet<T> AddRange<T>(this HashSet<T> hashSet, IEnumerable<T> items)
		{
			foreach (var item in items) hashSet.Add(item);
			return hashSet;
		}
	}
}
