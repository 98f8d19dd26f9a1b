using System;

/// <summary>The table record of a kind of road: its id.</summary>
[Serializable]
public class PCDataLogisticRoadsTuple
{
	public string ID;
}
