using System;
using System.Globalization;

namespace PC
{
	/// <summary>Numbers as the HUD writes them: short, with k for thousands and M for millions.</summary>
	public static class NumberExtensionMethods
	{
		public static string ToShortenedString(this int value) => ((float)value).ToShortenedString();

		/// <summary>1234 gives "1.2k", 2500000 "2.5M", 12.5 "12.5".</summary>
		public static string ToShortenedString(this float value)
		{
			float size = Math.Abs(value);
			if (size >= 1000000f) return (value / 1000000f).ToString("0.#", CultureInfo.InvariantCulture) + "M";
			if (size >= 1000f) return (value / 1000f).ToString("0.#", CultureInfo.InvariantCulture) + "k";
			return value.ToString("0.#", CultureInfo.InvariantCulture);
		}
	}
}
