using System;
using System.Collections.Generic;

namespace PC
{
	/// <summary>The building manager's state: the kinds of building, the buildings standing, the player's structures.</summary>
	[Serializable]
	public class PCBuildingManagerState
	{
		public List<PCBuilding> Buildings = new List<PCBuilding>();
		public List<PCBuildingInstance> BuildingInstances = new List<PCBuildingInstance>();
		public PCCreatedStructures CreatedStructures = new PCCreatedStructures();

		public event Action<PCBuildingInstance> EventBuildingInstanceCreated;
		public event Action<PCBuildingInstance> BuildingInstanceDisposedEvent;
	}
}
