using System;
using System.Collections.Generic;

namespace PC
{
	/// <summary>The structures the player built, such as the storage buildings and piers; tells when their count changes.</summary>
	[Serializable]
	public class PCCreatedStructures
	{
		public List<PCBuildingInstance> StorageBuildingInstances = new List<PCBuildingInstance>();
		public List<PCBuildingFunctionModulePierHandler> Piers = new List<PCBuildingFunctionModulePierHandler>();

		public event Action<int> EventNonSerializedStorageInstancesCountChanged;
	}
}
