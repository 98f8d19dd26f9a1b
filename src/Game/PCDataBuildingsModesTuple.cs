using System;

/// <summary>The table record of a building mode: what kind of function it is, its workers, work and deposits.</summary>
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
		SensingLab,
		ProductionTimer,
		RangeBasedCollection,
		SourceCollection,
		PowerGeneration,
		ExperienceGathering,
		Shelter,
		PolicePoint,
		HealthCare,
		RESIDENT,
		FACTORY,
		EXTRACTOR,
		SCAVENGERCAMP,
		SERVICE,
		Upkeep
	}

	/// <summary>The ids of the deposit kinds the mode extracts from.</summary>
	public string[] FunctionDepositList = new string[0];
	/// <summary>The service (electricity...) the mode needs to run; empty for none.</summary>
	public string FunctionServiceNeeded;
	/// <summary>How much the mode raises the city's storage limit; 0 for none.</summary>
	public int StorageTier;
	public int FunctionWorkforceSlots;
	/// <summary>The work points one cycle takes.</summary>
	public int FunctionProductionPoints;
	public string DescriptionKey;
	/// <summary>A perk or a law has to unlock the mode.</summary>
	public bool PerkLock;
}
