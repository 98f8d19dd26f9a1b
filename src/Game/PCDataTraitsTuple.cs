using System;

/// <summary>The table record of a trait: its id, what its effect does and how far it reaches.</summary>
[Serializable]
public class PCDataTraitsTuple
{
	/// <summary>How far a trait's effect reaches: its own place, or the whole land (at half strength on relations).</summary>
	public enum EScale
	{
		LOCAL,
		BIOME
	}

	public enum EFunctionalType
	{
		None,
		GenerateResource,
		ModifyNeedResourceChance,
		ModifySkillValue,
		CapSkill,
		ModifyConstructionCost,
		ModifyDeconstructionCost,
		UnlockContent,
		ModifyBuildingProductionTime,
		ModifyRelationChangeSpeed,
		/// <summary>The relations panel names the relation change speed traits so.</summary>
		ModifyingRelationsChange = ModifyRelationChangeSpeed,
		ModifyCarryingCapacity,
		ModifyBuildingServiceCapacity,
		ModifyScavengeSpeed,
		BuildingServiceCapacity,
		ModifyBuildingFunctionCapacity,
		DepositReplenishRate,
		ToggleDeconstruction,
		RESOURCE_GATHERING_SPEED_MODIFIER,
		ModifyStatusUnrestEffect,
		ModifyRationTuning,
		ModifyDiseaseProgressRate,
		ModifyChangeOfRelationBasedOnIdeology,
		ModifyChangeOfRelation,
		ModifyRelationsChangeByBracket,
		ModifyInfluenceIncrease,
		DiseaseSpreadChance,
		ModifyMurdersRate,
		ModifyTheftsRate
	}

	/// <summary>What a trait belongs to.</summary>
	public enum EEntityType
	{
		None,
		BUILDING,
		CitizenTribe,
		Citizen,
		Law
	}

	public string ID;
}
