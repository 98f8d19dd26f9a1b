using System.Collections.Generic;
using System.Linq;
using PC.Extensions;
using UnityEngine;
using VM;

namespace PC
{
	/// <summary>The data of every structure state.</summary>
	public class PCStructureStatesDataManager : VMSerializableScriptableObject
	{
		[SerializeField] List<PCStructureStateData> StatesData = new List<PCStructureStateData>();

		/// <summary>The state's name; empty for a state with no data.</summary>
		public string TryGetStateName(PCStructureStateData.StructureState state) => TryGetStateData(state, out var data) ? data.NameKey.GetTranslationFromId() : "";

		public bool TryGetStateData(PCStructureStateData.StructureState state, out PCStructureStateData data)
		{
			data = StatesData.FirstOrDefault(found => found.State == state);
			return data != null;
		}
	}
}
