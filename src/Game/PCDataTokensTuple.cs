using System;

/// <summary>
/// The table record of a token (a find or an illness brought back): its id, texts and the chance its
/// effect takes place.
/// </summary>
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
