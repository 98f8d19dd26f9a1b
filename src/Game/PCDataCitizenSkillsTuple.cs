using System;

/// <summary>The table record of a tribe skill: its id and texts.</summary>
[Serializable]
public class PCDataCitizenSkillsTuple
{
	public string ID;
	public string NameKey;
	public string DescriptionKey;
}
