using System;
using System.Collections.Generic;

namespace PC.Traits
{
	/// <summary>The traits manager's state: the active traits; tells when one turns on or off.</summary>
	[Serializable]
	public class PCTraitsManagerState
	{
		public List<PCTraitInstance> ActiveTraits = new List<PCTraitInstance>();

		public event Action<PCTraitInstance, bool> EventActiveTraitsChanged;

		/// <summary>A state reads as true while it exists, as the managers' teardown checks do.</summary>
		public static implicit operator bool(PCTraitsManagerState state) => state != null;
	}
}
