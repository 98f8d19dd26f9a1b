using System;
using System.Collections.Generic;

namespace PC.Traits
{
	/// <summary>
	/// The traits manager's state: the active traits, those not active, and per kind of building the
	/// traits its buildings activate; tells when a trait turns on or off.
	/// </summary>
	[Serializable]
	public class PCTraitsManagerState
	{
		public List<PCTraitInstance> ActiveTraits = new List<PCTraitInstance>();
		public List<PCTraitInstance> Traits = new List<PCTraitInstance>();
		public Dictionary<string, List<PCTraitInstance>> TraitsActivatedByBuilding = new Dictionary<string, List<PCTraitInstance>>();

		public event Action<PCTraitInstance, bool> EventActiveTraitsChanged;

		/// <summary>A state reads as true while it exists, as the managers' teardown checks do.</summary>
		public static implicit operator bool(PCTraitsManagerState state) => state != null;
	}
}
