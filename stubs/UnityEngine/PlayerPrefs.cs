// Stand-in for the engine's UnityEngine.PlayerPrefs: the user preferences, kept in one file ("key=value"
// a line) that the console player names as it starts: read on first use, written by Save; DeleteAll
// empties them (and the file at the next Save).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static string FilePath;
		static Dictionary<string, float> Floats;

		static Dictionary<string, float> Values => Floats ??= !File.Exists(FilePath) ? new Dictionary<string, float>()
			: File.ReadAllLines(FilePath).Select(line => line.Split('=', 2)).ToDictionary(entry => entry[0], entry => float.Parse(entry[1], CultureInfo.InvariantCulture));

		/// <summary>Keeps the preferences in this file from now on; the values held so far are dropped.</summary>
		public static void UseFile(string path)
		{
			FilePath = path;
			Floats = null;
		}

		public static void SetFloat(string key, float value) => Values[key] = value;

		public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out var value) ? value : defaultValue;

		public static void DeleteAll() => Values.Clear();

		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
			File.WriteAllLines(FilePath, Values.Select(entry => entry.Key + "=" + entry.Value.ToString("R", CultureInfo.InvariantCulture)));
		}
	}
}
