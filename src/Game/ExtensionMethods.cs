using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's general extension methods, visible from every namespace.
/// </summary>
public static class ExtensionMethods
{
	static readonly System.Random Rng = new System.Random();

	public static bool IsNullOrEmpty<T>(this IEnumerable<T> collection) => collection == null || !collection.Any();

	public static bool IsValidIndex<T>(this IList<T> list, int index) => list != null && index >= 0 && index < list.Count;

	/// <summary>An element drawn at random; the default for an empty or missing list.</summary>
	public static T GetRandomElement<T>(this IList<T> list) => list.IsNullOrEmpty() ? default : list[Rng.Next(list.Count)];

	/// <summary>Keeps the image's colour, with that opacity.</summary>
	public static void SetAlpha(this Image image, float alpha)
	{
		var color = image.color;
		color.a = alpha;
		image.color = color;
	}

	/// <summary>Sets the object's active state when there is an object and the state differs.</summary>
	public static void TrySetActive(this GameObject gameObject, bool active)
	{
		if (gameObject && gameObject.activeSelf != active) gameObject.SetActive(active);
	}
}
