using System.Collections.Generic;
using System.Linq;
using PC.Buildings;
using VM;

namespace PC.Traits
{
	/// <summary>The traits on a kind of building: those targeting its id, and what they change of it.</summary>
	public class PCTraitsBuildingEffectHandler : VMSerializableScriptableObject
	{
		public PCBuilding Building;
		public PCTraitsManager TraitsManager;

		/// <summary>The traits targeting the building; with onlyActive, only those in play.</summary>
		public List<PCTraitInstance> InfluencedByTraits(bool onlyActive = false) => TraitsManager.GetTraitsAffectingBuildingWithId(Building.GetId(), onlyActive);

		public List<PCTraitInstance> GetAffectingTraitsByFunctionalType(PCDataTraitsTuple.EFunctionalType type) =>
			InfluencedByTraits(true).Where(trait => trait.FunctionalType == type).ToList();

		/// <summary>What the active traits add to the value: each trait's value for the building.</summary>
		public int GetIntModifier(EBuildingModifiers modifier)
		{
			var type = modifier == EBuildingModifiers.BUILDINGCAPACITYMODIFIER ? PCDataTraitsTuple.EFunctionalType.ModifyBuildingFunctionCapacity : PCDataTraitsTuple.EFunctionalType.None;
			return GetAffectingTraitsByFunctionalType(type).Sum(trait =>
			{
				int index = trait.TargetIDs.IndexOf(Building.GetId());
				return index < trait.IntValues.Count ? trait.IntValues[index] : 0;
			});
		}
	}
}
