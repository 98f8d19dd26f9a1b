using System;

/// <summary>The table record of a building mode: what kind of function it is and which deposits it works.</summary>
[Serializable]
public class PCDataBuildingsModesTuple
{
	public enum EFunctionType
	{
		None,
		Warehouse,
		ScavengerCamp,
		Gathering,
		Production,
		Hydroponics,
		SensingLab
	}

	/// <summary>The ids of the deposit kinds the mode extracts from.</summary>
	public string[] FunctionDepositList = new string[0];
}
