using System.Collections.Generic;

namespace PC.Traits
{
	/// <summary>A trait (or part of one) that unlocks buildings and building modes when it is gained.</summary>
	public class PCTraitBuildingContentUnlocker : PCTraitInstance
	{
		public List<PCBuilding> BuildingsToUnlock = new List<PCBuilding>();
		public List<PCBuildingModeInstance> ModesToUnlock = new List<PCBuildingModeInstance>();
	}
}
