using System;

/// <summary>The table record of a building kind: its id.</summary>
[Serializable]
public class PCDataBuildingsTuple
{
	public string ID;
}
