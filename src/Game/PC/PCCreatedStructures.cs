using System;
using System.Collections.Generic;

namespace PC
{
	/// <summary>The structures the player built, such as the storage buildings, the first camp, the derelicts found and the piers; tells when their count changes.</summary>
	[Serializable]
	public class PCCreatedStructures
	{
		public List<PCBuildingInstance> StorageBuildingInstances = new List<PCBuildingInstance>();
		/// <summary>The camp the city started from; none once it is gone.</summary>
		public PCBuildingInstance EncampmentInstance;
		/// <summary>The derelict buildings found.</summary>
		public List<PCBuildingInstance> Derelicts = new List<PCBuildingInstance>();
		public List<PCBuildingFunctionModulePierHandler> Piers = new List<PCBuildingFunctionModulePierHandler>();

		public event Action<int> EventNonSerializedStorageInstancesCountChanged;

		internal void InvokeStorageInstancesCountChanged() => EventNonSerializedStorageInstancesCountChanged?.Invoke(StorageBuildingInstances.Count);
	}
}
