using System.Collections.Generic;
using System.Linq;
using PC.Traits.ReflectionComposition;
using VM.MVVM;

namespace PC.Traits
{
	/// <summary>The game's traits, and those in play.</summary>
	public class PCTraitsManager : PCManagerWithState<PCTraitsManagerState>
	{
		public PCTraitAssetSet TraitsSet = new PCTraitAssetSet();
		public PCTraitsHolder TraitsHolder = new PCTraitsHolder();

		/// <summary>The active traits of that type; with skipHidden, not the hidden ones.</summary>
		public List<PCTraitInstance> GetActivatedTraitsByType(PCDataTraitsTuple.EFunctionalType type, bool skipHidden = false) =>
			State.ActiveTraits.Where(trait => trait.FunctionalType == type && !(skipHidden && trait.IsHidden)).ToList();

		public List<PCTraitInstance> GetActivatedTraitsByTypes(List<PCDataTraitsTuple.EFunctionalType> types) =>
			State.ActiveTraits.Where(trait => types.Contains(trait.FunctionalType)).ToList();

		/// <summary>The traits targeting the kind of building, active or (with onlyActive false) not.</summary>
		public List<PCTraitInstance> GetTraitsAffectingBuildingWithId(string buildingId, bool onlyActive) =>
			(onlyActive ? State.ActiveTraits : State.ActiveTraits.Union(State.Traits)).Where(trait => trait.TargetIDs.Contains(buildingId)).ToList();

		/// <summary>The buildings that the trait, or any part of it, unlocks; none for no trait.</summary>
		public List<PCBuilding> GatherUnlockedBuildingsFromTrait(PCComposedTrait trait) =>
			trait == null || !trait.Trait ? new List<PCBuilding>() : ContentUnlockers(trait.Trait).SelectMany(unlocker => unlocker.BuildingsToUnlock).Distinct().ToList();

		/// <summary>The trait and its parts, depth first, that unlock content.</summary>
		public static IEnumerable<PCTraitBuildingContentUnlocker> ContentUnlockers(VMScriptableObject trait) =>
			(trait is PCTraitBuildingContentUnlocker unlocker ? new[] { unlocker } : Enumerable.Empty<PCTraitBuildingContentUnlocker>())
				.Concat(trait.Children.Where(child => child).SelectMany(ContentUnlockers));
	}
}
