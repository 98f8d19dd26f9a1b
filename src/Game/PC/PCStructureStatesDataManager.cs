using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VM;

namespace PC
{
	/// <summary>The data of every structure state.</summary>
	public class PCStructureStatesDataManager : VMSerializableScriptableObject
	{
		[SerializeField] List<PCStructureStateData> StatesData = new List<PCStructureStateData>();

		public bool TryGetStateData(PCStructureStateData.StructureState state, out PCStructureStateData data)
		{
			data = StatesData.FirstOrDefault(found => found.State == state);
			return data != null;
		}
	}
}
