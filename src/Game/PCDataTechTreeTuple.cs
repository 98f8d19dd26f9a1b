using System;

/// <summary>The table record of a tech-tree perk: its texts.</summary>
[Serializable]
public class PCDataTechTreeTuple
{
	public string NameKey;
	public string TechnicalDescriptionKey;
}
