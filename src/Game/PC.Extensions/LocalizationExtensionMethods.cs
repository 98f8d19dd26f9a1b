using System.Collections.Generic;
using I2.Loc;

namespace PC.Extensions
{
	/// <summary>
	/// Translates localisation ids through the language sources; a parameter named N replaces
	/// "{[N]}" in the translation.
	/// </summary>
	public static class LocalizationExtensionMethods
	{
		/// <summary>
		/// A missing term gives the translation of fallbackId when one is given, else null when
		/// nullIfMissing, else its own id.
		/// </summary>
		public static string GetTranslationFromId(this string id, Dictionary<string, string> parameters = null, bool nullIfMissing = false, string fallbackId = null)
		{
			if (!LocalizationManager.TryGetTranslation(id, out string translation))
			{
				if (fallbackId != null) return fallbackId.GetTranslationFromId(parameters);
				if (nullIfMissing) return null;
				translation = id;
			}
			if (parameters != null && translation != null)
			{
				foreach (var parameter in parameters)
				{
					translation = translation.Replace("{[" + parameter.Key + "]}", parameter.Value);
				}
			}
			return translation;
		}
	}
}
