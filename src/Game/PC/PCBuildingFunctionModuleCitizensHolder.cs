using System;
using System.Collections.Generic;

namespace PC
{
	/// <summary>The citizens a building houses.</summary>
	[Serializable]
	public class PCBuildingFunctionModuleCitizensHolder
	{
		public List<PCCitizen> AccommodatedCitizens = new List<PCCitizen>();
	}
}
