using System;
using System.Collections.Generic;
using UnityEngine;

namespace PC
{
	/// <summary>The states a structure is in now; tells when one is added or removed.</summary>
	[Serializable]
	public class PCStructureStatesManager
	{
		[SerializeField] List<PCStructureStateData.StructureState> States = new List<PCStructureStateData.StructureState>();

		public event Action<PCStructureStatesManager, PCStructureStateData.StructureState> StateAdded;
		public event Action<PCStructureStatesManager, PCStructureStateData.StructureState> StateRemoved;

		public IEnumerable<PCStructureStateData.StructureState> CurrentStates => States;
	}
}
