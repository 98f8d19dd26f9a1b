using System;
using System.Collections.Generic;

/// <summary>The table record of a citizen need: its id, name and the thresholds of its statuses.</summary>
[Serializable]
public class PCDataCitizenNeedsTuple
{
	public string ID;
	public string Name;
	/// <summary>(value, status id), highest first: below a value the citizen gets that status; above the first the need is fulfilled.</summary>
	public List<(float, string)> StatusesThreshold = new List<(float, string)>();
}
