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
		/// <summary>The tables name some kinds twice: the same kind under its other name.</summary>
		Service = SERVICE,
		Residency = RESIDENT,
		PowerGenerator = PowerGeneration,
		Electricity = PowerGeneration,
		Experience = ExperienceGathering,
		/// <summary>Teaching tribes (its workers are its guests).</summary>
		Institute,
		/// <summary>A pile of goods, that serves no need.</summary>
		Stockpile,
		/// <summary>Upkeep of the city's other buildings.</summary>
		Upkeep
	}

	public string ID;
	public string Name;
	public string Description;
	/// <summary>What the mode does when it is switched on (a progress action's flag).</summary>
	public string FlagActivationDescKey;
	/// <summary>The electricity the mode makes (above 0) or takes (below 0).</summary>
	public int Energy;
	/// <summary>What scales the experience a cycle gives; 0 counts as 1.</summary>
	public float ExperienceProductionModifier;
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
