// Stand-in for the I2 Localization manager: translates a term through the language sources that are
// enabled (the world's LanguageSourceAsset objects); a missing term comes back as its own key. A change
// of language raises OnLocalizeEvent, so that texts are translated again.
using System;
using System.Collections.Generic;
using System.Linq;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		internal static readonly List<LanguageSourceAsset> Sources = new List<LanguageSourceAsset>();

		static string LanguageCode = "en";

		public static event Action OnLocalizeEvent;

		/// <summary>The code of the language the game runs in.</summary>
		public static string CurrentLanguageCode
		{
			get => LanguageCode;
			set
			{
				if (LanguageCode == value) return;
				LanguageCode = value;
				OnLocalizeEvent?.Invoke();
			}
		}

		/// <summary>Every term of the enabled sources.</summary>
		public static List<string> GetTermsList() => Sources.SelectMany(source => source.Terms.Keys).Distinct().ToList();

		public static string GetTermTranslation(string term)
		{
			if (term == null)
			{
				return null;
			}
			return TryGetTranslation(term, out var translation) ? translation : term;
		}

		/// <summary>Whether a language source has the term, and its translation.</summary>
		public static bool TryGetTranslation(string term, out string translation)
		{
			translation = null;
			for (int i = Sources.Count - 1; term != null && i >= 0; i--)
			{
				if (Sources[i].Terms.TryGetValue(term, out translation)) return true;
			}
			return false;
		}
	}
}
