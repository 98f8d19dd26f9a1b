// Stand-in for the VM framework's user preferences: the values the player stored, by typed key, kept
// while the process runs. Nothing in this build stores one (the settings that would are not here), so
// every key reads as never stored.
using System.Collections.Generic;

namespace VM
{
	public static class VMUserPrefsManager
	{
		static readonly Dictionary<string, object> Values = new Dictionary<string, object>();

		public static bool HasKey<T>(VMUserPrefsKey<T> key) => Values.TryGetValue(key.Key, out var value) && value is T;

		/// <summary>The stored value, or the type's default when none is stored.</summary>
		public static T GetValue<T>(VMUserPrefsKey<T> key) => Values.TryGetValue(key.Key, out var value) && value is T typed ? typed : default;
	}
}
