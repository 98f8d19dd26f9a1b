using System;

/// <summary>The table record of a tech-tree category: its id and name.</summary>
[Serializable]
public class PCDataTechTreeCategoriesTuple
{
	public string ID;
	public string NameKey;
}
