using System.Collections.Generic;
using System.Linq;

namespace PC.Traits
{
	/// <summary>The game's traits, and those in play.</summary>
	public class PCTraitsManager : PCManagerWithState<PCTraitsManagerState>
	{
		public PCTraitAssetSet TraitsSet = new PCTraitAssetSet();

		/// <summary>The active traits of that type; with skipHidden, not the hidden ones.</summary>
		public List<PCTraitInstance> GetActivatedTraitsByType(PCDataTraitsTuple.EFunctionalType type, bool skipHidden = false) =>
			State.ActiveTraits.Where(trait => trait.FunctionalType == type && !(skipHidden && trait.IsHidden)).ToList();

		public List<PCTraitInstance> GetActivatedTraitsByTypes(List<PCDataTraitsTuple.EFunctionalType> types) =>
			State.ActiveTraits.Where(trait => types.Contains(trait.FunctionalType)).ToList();

		/// <summary>The traits targeting the kind of building, active or (with onlyActive false) not.</summary>
		public List<PCTraitInstance> GetTraitsAffectingBuildingWithId(string buildingId, bool onlyActive) =>
			(onlyActive ? State.ActiveTraits : State.ActiveTraits.Union(State.Traits)).Where(trait => trait.TargetIDs.Contains(buildingId)).ToList();
	}
}
