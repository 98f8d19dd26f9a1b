// Stand-in for the engine's UnityEngine.ColorUtility: colours as hexadecimal text.
namespace UnityEngine
{
	public static class ColorUtility
	{
		/// <summary>"RRGGBBAA", each channel from 00 to FF.</summary>
		public static string ToHtmlStringRGBA(Color color) => Channel(color.r) + Channel(color.g) + Channel(color.b) + Channel(color.a);

		static string Channel(float value) => ((int)System.Math.Round(Mathf.Clamp01(value) * 255f)).ToString("X2");
	}
}
