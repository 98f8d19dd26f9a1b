using System;

/// <summary>The table record of a story character: its texts.</summary>
[Serializable]
public class PCDataActorsTuple
{
	public string NameKey;
	public string TitleKey;
	public string FluffKey;
}
