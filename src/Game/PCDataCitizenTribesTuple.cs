using System;

/// <summary>The table record of a tribe: its id.</summary>
[Serializable]
public class PCDataCitizenTribesTuple
{
	public string ID;
}
