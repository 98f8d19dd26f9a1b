// Stand-in for the I2 Localization manager: translates a term through the language sources that are
// enabled (the world's LanguageSourceAsset objects); a missing term comes back as its own key.
using System.Collections.Generic;
using System.Linq;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		internal static readonly List<LanguageSourceAsset> Sources = new List<LanguageSourceAsset>();

		/// <summary>The code of the language the game runs in.</summary>
		public static string CurrentLanguageCode { get; set; } = "en";

		/// <summary>Every term of the enabled sources.</summary>
		public static List<string> GetTermsList() => Sources.SelectMany(source => source.Terms.Keys).Distinct().ToList();

		public static string GetTermTranslation(string term)
		{
			if (term == null)
			{
				return null;
			}
			for (int i = Sources.Count - 1; i >= 0; i--)
			{
				if (Sources[i].Terms.TryGetValue(term, out var translation)) return translation;
			}
			return term;
		}
	}
}
