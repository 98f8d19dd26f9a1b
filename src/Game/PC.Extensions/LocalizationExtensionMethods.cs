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
		public static string GetTranslationFromId(this string id, Dictionary<string, string> parameters = null)
		{
			string translation = LocalizationManager.GetTermTranslation(id);
			if (parameters != null)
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
