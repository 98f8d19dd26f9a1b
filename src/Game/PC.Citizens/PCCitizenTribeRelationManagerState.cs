using System;
using System.Collections.Generic;
using PC.Citizens.Needs;

namespace PC.Citizens
{
	/// <summary>The relation manager's state: the relation level each relationship status stands for, and the days to the next update.</summary>
	[Serializable]
	public class PCCitizenTribeRelationManagerState
	{
		public Dictionary<PCCitizenStatusInstance, int> RelationLevelByStatus = new Dictionary<PCCitizenStatusInstance, int>();
		public int DaysToNextRelationUpdate;
	}
}
