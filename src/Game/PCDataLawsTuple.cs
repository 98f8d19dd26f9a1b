using System;

/// <summary>The table record of a law: its id and name.</summary>
[Serializable]
public class PCDataLawsTuple
{
	public string ID;
	public string NameKey;
}
