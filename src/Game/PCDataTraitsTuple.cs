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
		ModifyTheftsRate,
		/// <summary>Changes what a production building makes.</summary>
		BuildingProduction,
		/// <summary>Changes what a police point does.</summary>
		PoliceBuilding,
		/// <summary>Changes how much a mode makes each cycle.</summary>
		ModifyModeProducts,
		/// <summary>Changes how long an emergency shift works.</summary>
		ProductionTraitExtendedShiftResourceProductionTime
	}

	/// <summary>Whether a trait is good or bad for whom it affects.</summary>
	public enum EAffection
	{
		Good,
		Bad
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
	public EAffection Affection;
}
