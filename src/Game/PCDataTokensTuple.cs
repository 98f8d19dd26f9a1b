using System;

/// <summary>The table record of a token: its texts and the chance its effect takes place.</summary>
[Serializable]
public class PCDataTokensTuple
{
	public string NameKey;
	public string DescriptionKey;
	public int EffectExecutionChance;
}
