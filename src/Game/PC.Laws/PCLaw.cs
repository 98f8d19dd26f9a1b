using System.Collections.Generic;
using PC.Citizens;
using VM;

namespace PC.Laws
{
	/// <summary>
	/// A law: its content, whether it is in force (established and not suspended), what it costs a
	/// day, for a per-tribe law the tribes it applies to, and the buildings it unlocks.
	/// </summary>
	public class PCLaw : VMSerializableScriptableObject
	{
		public PCLawAsset Asset;
		public bool Established;
		public bool IsSuspended;
		public PCResourceSet ResourcesNeeded;
		public bool IsPerTribe;
		public List<PCCitizenTribe> SelectedTribes = new List<PCCitizenTribe>();
		public List<PCBuilding> UnlockedBuildings = new List<PCBuilding>();

		public bool IsLawInForce => Established && !IsSuspended;
	}
}
