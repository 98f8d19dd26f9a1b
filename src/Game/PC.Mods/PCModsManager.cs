using System;
using System.Collections.Generic;
using UnityEngine;
using VM;
using Zenject;

namespace PC.Mods
{
	/// <summary>
	/// The mods a save needs. A save lists the mods it was made with in its "Mods" meta, one
	/// "name,version,id" entry each, separated by ';'. This build installs no mods, so every mod a save
	/// lists is needed; a save that lists none (or whose meta can't be read) needs none.
	/// </summary>
	public class PCModsManager : ScriptableObject
	{
		public const string MetaKeyMods = "Mods";

		[Inject] VMSerializableScriptableObject.VMGenericFactory GenericFactory;

		/// <summary>Raised, with the needed mods, when a check asked for it finds mods missing.</summary>
		public event Action<Dictionary<string, Tuple<string, string>>> EventLoadNotPossibleWithModsNeeded;

		/// <summary>
		/// Fills requiredMods with the save's missing mods (name to version and id) and tells whether none
		/// is missing; with invokeEventIfNotAvailable, a miss raises EventLoadNotPossibleWithModsNeeded.
		/// </summary>
		public bool AreSaveModsAvailable(string saveName, ref Dictionary<string, Tuple<string, string>> requiredMods, bool invokeEventIfNotAvailable)
		{
			requiredMods = new Dictionary<string, Tuple<string, string>>();
			var command = GenericFactory.Create<VMReadMetaCommand>();
			var meta = command.Run(saveName);
			Destroy(command);
			if (meta != null && meta.Meta.TryGetValue(MetaKeyMods, out var mods))
			{
				foreach (var entry in mods.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
				{
					var parts = entry.Split(',', StringSplitOptions.TrimEntries);
					requiredMods[parts[0]] = Tuple.Create(parts.Length > 1 ? parts[1] : "", parts.Length > 2 ? parts[2] : "");
				}
			}
			if (requiredMods.Count > 0 && invokeEventIfNotAvailable)
			{
				EventLoadNotPossibleWithModsNeeded?.Invoke(requiredMods);
			}
			return requiredMods.Count == 0;
		}
	}
}
