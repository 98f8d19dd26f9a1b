using System;
using System.Collections.Generic;

/// <summary>The table record of a deposit kind: how much of each resource (id, amount) it holds at most.</summary>
[Serializable]
public class PCDataResourceDepositsTuple
{
	public List<(string, int)> DepositMaximumCapacity = new List<(string, int)>();
	/// <summary>Deposits of this kind grow back.</summary>
	public bool Replenishable;
}
