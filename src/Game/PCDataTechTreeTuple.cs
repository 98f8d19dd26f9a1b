using System;

/// <summary>The table record of a tech-tree perk: its id and texts.</summary>
[Serializable]
public class PCDataTechTreeTuple
{
	public string ID;
	public string NameKey;
	public string TechnicalDescriptionKey;
}
