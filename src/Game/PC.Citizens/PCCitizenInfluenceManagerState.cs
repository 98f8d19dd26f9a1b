using System;
using System.Collections.Generic;

namespace PC.Citizens
{
	/// <summary>The influence manager's state: the influence and each tribe's daily share of its growth.</summary>
	[Serializable]
	public class PCCitizenInfluenceManagerState
	{
		public int Influence;
		public Dictionary<PCCitizenTribe, float> GrowthByTribe = new Dictionary<PCCitizenTribe, float>();
	}
}
