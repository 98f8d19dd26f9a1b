using System;
using System.Collections.Generic;
using System.Linq;
using PC.Citizens;

namespace PC
{
	/// <summary>The travellers a building takes in on their way, by tribe.</summary>
	[Serializable]
	public class PCBuildingFunctionModuleTravelersHolder
	{
		public Dictionary<PCCitizenTribe, List<PCCitizen>> Travelers = new Dictionary<PCCitizenTribe, List<PCCitizen>>();

		public int TravelersCount => Travelers.Values.Sum(travelers => travelers.Count);
	}
}
