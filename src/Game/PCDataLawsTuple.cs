using System;

/// <summary>The table record of a law: its name.</summary>
[Serializable]
public class PCDataLawsTuple
{
	public string NameKey;
}
