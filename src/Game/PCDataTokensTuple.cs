using System;

/// <summary>The table record of a token (a disease or find brought back from a derelict): its id, texts and effect chance.</summary>
[Serializable]
public class PCDataTokensTuple
{
	public string ID;
	public string NameKey;
	public string DescriptionKey;
	public string AcquireNotificationKey;
	public string EffectExecutedTextKey;
	public string EffectNotExecutedTextKey;
	public int EffectExecutionChance;
}
