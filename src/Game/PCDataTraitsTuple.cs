using System;

/// <summary>The table record of a trait; here, what its effect does and what it belongs to.</summary>
[Serializable]
public class PCDataTraitsTuple
{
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
		ModifyCarryingCapacity,
		ModifyBuildingServiceCapacity,
		ModifyScavengeSpeed,
		BuildingServiceCapacity,
		ModifyBuildingFunctionCapacity,
		DepositReplenishRate,
		ToggleDeconstruction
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
}
