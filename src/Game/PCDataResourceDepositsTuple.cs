using System;
using System.Collections.Generic;

/// <summary>
/// The table record of a deposit kind: how much of each resource (id, amount) it holds at most, the
/// buildings (ids) that work it and the tech-tree perks (ids) it needs.
/// </summary>
[Serializable]
public class PCDataResourceDepositsTuple
{
	public List<(string, int)> DepositMaximumCapacity = new List<(string, int)>();
	public List<string> RangeBuildingList = new List<string>();
	public List<string> RequiredTech = new List<string>();
	/// <summary>Deposits of this kind grow back.</summary>
	public bool Replenishable;
}
