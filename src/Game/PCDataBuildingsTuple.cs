using System;

/// <summary>The table record of a kind of building: its id, how it is built, taken down and used.</summary>
[Serializable]
public class PCDataBuildingsTuple
{
	public string ID;
	public string NameKey;
	public bool Constructable = true;
	public bool Deconstructable = true;
	/// <summary>A resource pile: its deposits are worked as a group, not by a production.</summary>
	public bool UseGroupForDepositProduction;
	public bool SocialBuilding;
	public bool AllowsExtendedShifts;
	/// <summary>What the building's guests are called, when not the generic guests.</summary>
	public string CustomGuestsNameKey;
	/// <summary>The ids of the modes the building can run.</summary>
	public string[] ProductionModes = new string[0];
}
