using System;

/// <summary>The table record of a tribe skill: its id and texts.</summary>
[Serializable]
public class PCDataCitizenSkillsTuple
{
	public string ID;
	public string NameKey;
	public string DescriptionKey;
	/// <summary>What a worker of this skill adds to its productivity, per skill level (0 unskilled).</summary>
	public int[] ProductivitySkilBonus = new int[4];
}
