using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The game's general extension methods, visible from every namespace.
/// </summary>
public static class ExtensionMethods
{
	public static bool IsNullOrEmpty<T>(this IEnumerable<T> collection) => collection == null || !collection.Any();
}
