using System;

/// <summary>The table record of a trait; here, what its effect does.</summary>
[Serializable]
public class PCDataTraitsTuple
{
	public enum EFunctionalType
	{
		None,
		GenerateResource,
		ModifyNeedResourceChance
	}
}
