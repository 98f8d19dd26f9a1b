using System;
using System.Collections.Generic;
using PC.Traits;

namespace PC
{
	/// <summary>The traits at work in a district; tells when one changing its murders or thefts comes or goes.</summary>
	[Serializable]
	public class PCClusterTraitsManager
	{
		public List<PCTraitInstance> Traits = new List<PCTraitInstance>();

		public event Action EventTraitModifyMurdersRate;
		public event Action EventTraitModifyTheftsRate;

		public void AddTrait(PCTraitInstance trait)
		{
			Traits.Add(trait);
			InvokeCrimeTraitChanged(trait);
		}

		public void RemoveTrait(PCTraitInstance trait)
		{
			if (Traits.Remove(trait)) InvokeCrimeTraitChanged(trait);
		}

		void InvokeCrimeTraitChanged(PCTraitInstance trait)
		{
			if (trait.FunctionalType == PCDataTraitsTuple.EFunctionalType.ModifyMurdersRate) EventTraitModifyMurdersRate?.Invoke();
			if (trait.FunctionalType == PCDataTraitsTuple.EFunctionalType.ModifyTheftsRate) EventTraitModifyTheftsRate?.Invoke();
		}
	}
}
