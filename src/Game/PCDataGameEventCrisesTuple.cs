using System;

/// <summary>The table record of a crisis: its id (the flag it is raised under) and texts.</summary>
[Serializable]
public class PCDataGameEventCrisesTuple
{
	public string ID;
	public string NameKey;
	public string DescriptionKey;
}
