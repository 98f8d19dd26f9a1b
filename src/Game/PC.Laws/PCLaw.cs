using System.Collections.Generic;
using PC.Citizens;
using VM;

namespace PC.Laws
{
	/// <summary>
	/// A law: whether it is in force (established and not suspended), what it costs a day, and for a
	/// per-tribe law the tribes it applies to.
	/// </summary>
	public class PCLaw : VMSerializableScriptableObject
	{
		public bool Established;
		public bool IsSuspended;
		public PCResourceSet ResourcesNeeded;
		public bool IsPerTribe;
		public List<PCCitizenTribe> SelectedTribes = new List<PCCitizenTribe>();
		/// <summary>The building modes the law's trait unlocks.</summary>
		public List<PCBuildingModeInstance> UnlockedBuildingModes = new List<PCBuildingModeInstance>();

		public bool IsLawInForce => Established && !IsSuspended;

		public List<PCBuildingModeInstance> GatherUnlockedBuildingModesFromTrait() => UnlockedBuildingModes;
	}
}
