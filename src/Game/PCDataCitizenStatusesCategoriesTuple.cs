using System;

/// <summary>The table record of a citizen status category: its id, texts, link and where it shows.</summary>
[Serializable]
public class PCDataCitizenStatusesCategoriesTuple
{
	/// <summary>What kind of statuses a category holds.</summary>
	public enum EType
	{
		/// <summary>Statuses of the citizens' survival needs (thirst, hunger, health...).</summary>
		Survival,
		/// <summary>Statuses that do the tribe good, the ones events bring; the tribe panel lists them as PositiveEventStatus and counts them as Positive.</summary>
		Positive,
		PositiveEventStatus = Positive,
		/// <summary>Statuses that an event brings on the tribe.</summary>
		Event,
		/// <summary>Statuses that traits give.</summary>
		Trait
	}

	public string ID;
	public string NameKey;
	public string DescriptionKey;
	/// <summary>The building whose page the category's link opens; empty for none.</summary>
	public string HyperlinkBuildingID;
	public bool ShowStatusOnToolbar;
	public EType Type;
}
