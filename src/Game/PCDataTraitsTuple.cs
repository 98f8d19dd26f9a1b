using System;

/// <summary>The table record of a trait; here, what its effect does.</summary>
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
		RESOURCE_GATHERING_SPEED_MODIFIER
	}
}
