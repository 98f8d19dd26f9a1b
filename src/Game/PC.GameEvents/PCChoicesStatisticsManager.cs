using System;
using System.Collections.Generic;
using System.Linq;
using PC.Citizens;

namespace PC.GameEvents
{
	/// <summary>The player's choices in game events: how many supported each ideology.</summary>
	[Serializable]
	public class PCChoicesStatisticsManager
	{
		public Dictionary<EIdeologyType, int> SupportingChoicesByIdeology = new Dictionary<EIdeologyType, int>();

		/// <summary>The ideologies some choice supported, the most supported first (ties in the enum's order).</summary>
		public List<EIdeologyType> GetMostSupportedIdeology() => SupportingChoicesByIdeology.Where(entry => entry.Value > 0)
			.OrderByDescending(entry => entry.Value).ThenBy(entry => entry.Key).Select(entry => entry.Key).ToList();
	}
}
