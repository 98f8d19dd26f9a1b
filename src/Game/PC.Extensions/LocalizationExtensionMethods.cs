using System.Collections.Generic;
using I2.Loc;
using PC.Conditions;

namespace PC.Extensions
{
	/// <summary>
	/// Translates localisation ids through the language sources; a parameter named N replaces
	/// "{[N]}" in the translation.
	/// </summary>
	public static class LocalizationExtensionMethods
	{
		/// <summary>
		/// A missing term gives null when nullIfMissing, else its own id. The context's named values
		/// (an event's, a quest's) fill what the parameters leave.
		/// </summary>
		public static string GetTranslationFromId(this string id, Dictionary<string, string> parameters = null, bool nullIfMissing = false, IConditionContext context = null)
		{
			if (!LocalizationManager.TryGetTranslation(id, out string translation))
			{
				if (nullIfMissing) return null;
				translation = id;
			}
			foreach (var values in new[] { parameters, context?.GetContextParameters() })
			{
				if (values == null || translation == null) continue;
				foreach (var parameter in values)
				{
					translation = translation.Replace("{[" + parameter.Key + "]}", parameter.Value);
				}
			}
			return translation;
		}
	}
}
