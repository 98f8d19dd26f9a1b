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

		/// <summary>
		/// The endings whose world and rule ideologies the choices supported most together (ties in the
		/// enum's order); the neutral one when no choice supported any.
		/// </summary>
		public List<EIdeologyCombinationType> GetMostSupportedIdeologyCombination()
		{
			int Support(EIdeologyType ideology) => SupportingChoicesByIdeology.TryGetValue(ideology, out int count) ? count : 0;
			var supportByCombination = new Dictionary<EIdeologyCombinationType, int>
			{
				{ EIdeologyCombinationType.CobaltLibertyNewWorld, Support(EIdeologyType.NewWorld) + Support(EIdeologyType.Liberty) },
				{ EIdeologyCombinationType.GraphiteAutocracyNewWorld, Support(EIdeologyType.NewWorld) + Support(EIdeologyType.Autocracy) },
				{ EIdeologyCombinationType.CobaltLibertyOldWorld, Support(EIdeologyType.OldWorld) + Support(EIdeologyType.Liberty) },
				{ EIdeologyCombinationType.GraphiteAutocracyOldWorld, Support(EIdeologyType.OldWorld) + Support(EIdeologyType.Autocracy) }
			};
			int most = supportByCombination.Values.Max();
			return most == 0 ? new List<EIdeologyCombinationType> { EIdeologyCombinationType.NeutralOldWord }
				: supportByCombination.Where(entry => entry.Value == most).Select(entry => entry.Key).OrderBy(combination => combination).ToList();
		}
	}
}
