using System;
using System.Collections.Generic;
using System.Linq;

namespace PC
{
	/// <summary>The building manager's state: the kinds of building, the buildings standing, the player's structures.</summary>
	[Serializable]
	public class PCBuildingManagerState
	{
		public List<PCBuilding> Buildings = new List<PCBuilding>();
		public List<PCBuildingInstance> BuildingInstances = new List<PCBuildingInstance>();
		public PCCreatedStructures CreatedStructures = new PCCreatedStructures();

		/// <summary>The kinds of building by id.</summary>
		public Dictionary<string, PCBuilding> BuildingById => Buildings.ToDictionary(building => building.GetId());

		public event Action<PCBuildingInstance> EventBuildingInstanceCreated;
		public event Action<PCBuildingInstance> BuildingInstanceDisposedEvent;
	}
}
