using System;
using System.Collections.Generic;

namespace PC
{
	/// <summary>The structures the player built, such as the storage buildings; tells when their count changes.</summary>
	[Serializable]
	public class PCCreatedStructures
	{
		public List<PCBuildingInstance> StorageBuildingInstances = new List<PCBuildingInstance>();

		public event Action<int> EventNonSerializedStorageInstancesCountChanged;
	}
}
