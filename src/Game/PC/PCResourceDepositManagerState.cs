using System;
using System.Collections.Generic;

namespace PC
{
	/// <summary>The deposit manager's state: the deposit kinds and the deposit structures on the map.</summary>
	[Serializable]
	public class PCResourceDepositManagerState
	{
		public List<PCResourceDeposit> Deposits = new List<PCResourceDeposit>();
		public List<PCStructureInstance> DepositStructures = new List<PCStructureInstance>();
	}
}
