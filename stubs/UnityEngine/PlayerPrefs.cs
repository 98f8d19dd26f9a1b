// Stand-in for the engine's UnityEngine.PlayerPrefs: the user preferences, kept for as long as the
// process runs (so a restarted game in the same process reads them back).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, float> Floats = new Dictionary<string, float>();

		public static void SetFloat(string key, float value) => Floats[key] = value;

		public static float GetFloat(string key, float defaultValue = 0f) => Floats.TryGetValue(key, out var value) ? value : defaultValue;

		public static void DeleteAll() => Floats.Clear();

		public static void Save()
		{
		}
	}
}
