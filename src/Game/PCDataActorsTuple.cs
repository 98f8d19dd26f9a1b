using System;

/// <summary>The table record of a story character: its texts.</summary>
[Serializable]
public class PCDataActorsTuple
{
	public string FluffKey;
}
