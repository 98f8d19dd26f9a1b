using System.Collections.Generic;
using System.Linq;

namespace PC.Traits
{
	/// <summary>The traits of the game and those in play.</summary>
	public class PCTraitsManager : PCManagerWithState<PCTraitsManagerState>
	{
		public List<PCTraitInstance> GetActivatedTraitsByType(PCDataTraitsTuple.EFunctionalType type) =>
			State.ActiveTraits.Where(trait => trait.FunctionalType == type).ToList();

		/// <summary>The active traits of the type; with onlyFulfilled, only those whose conditions are met.</summary>
		public List<PCTraitInstance> GetActivatedTraitsByType(PCDataTraitsTuple.EFunctionalType type, bool onlyFulfilled) =>
			GetActivatedTraitsByType(type).Where(trait => !onlyFulfilled || trait.ConditionsFulfilled).ToList();

		public List<PCTraitInstance> GetActivatedTraitsByTypes(List<PCDataTraitsTuple.EFunctionalType> types) =>
			State.ActiveTraits.Where(trait => types.Contains(trait.FunctionalType)).ToList();

		/// <summary>The traits targeting the kind of building, active or (with onlyActive false) not.</summary>
		public List<PCTraitInstance> GetTraitsAffectingBuildingWithId(string buildingId, bool onlyActive) =>
			(onlyActive ? State.ActiveTraits : State.ActiveTraits.Union(State.Traits)).Where(trait => trait.TargetIDs.Contains(buildingId)).ToList();
	}
}
