using System;
using System.Collections.Generic;

namespace PC
{
	/// <summary>A district's buildings and the health-care places they offer.</summary>
	[Serializable]
	public class PCClusterBuildingManager
	{
		public List<PCBuildingInstance> BuildingInstances = new List<PCBuildingInstance>();
		public int HealthCareSlots;

		public int GetHealthCareSlotsCount() => HealthCareSlots;
	}
}
