using System;
using System.Collections.Generic;

namespace PC.Citizens
{
	/// <summary>The candidates who could lead a tribe.</summary>
	[Serializable]
	public class PCCitizenTribeLeaderManager
	{
		public List<PCCitizenLeader> LeadersPool = new List<PCCitizenLeader>();

		public List<PCCitizenLeader> GetLeadersPool() => LeadersPool;
	}
}
