using System;
using System.Collections.Generic;
using System.Linq;
using PC.Traits;

namespace PC
{
	/// <summary>The traits on a building mode, and what they change: the unskilled worker slots they add or take.</summary>
	[Serializable]
	public class ModeTraitsManager
	{
		public int UnskilledWorkSlotsModifier;
		public List<PCTraitInstance> Traits = new List<PCTraitInstance>();

		/// <summary>The active traits on the mode that change its production: its time, its products or its emergency shift.</summary>
		public List<PCTraitInstance> GetTraitsAffectingProduction() => Traits.Where(trait => trait.IsActivated
			&& (trait.FunctionalType == PCDataTraitsTuple.EFunctionalType.ModifyBuildingProductionTime
				|| trait.FunctionalType == PCDataTraitsTuple.EFunctionalType.ModifyModeProducts
				|| trait.FunctionalType == PCDataTraitsTuple.EFunctionalType.ProductionTraitExtendedShiftResourceProductionTime)).ToList();

		/// <summary>A manager reads as true while it exists.</summary>
		public static implicit operator bool(ModeTraitsManager manager) => manager != null;
	}
}
