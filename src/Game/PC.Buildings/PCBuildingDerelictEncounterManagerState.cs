using System;
using System.Collections.Generic;

namespace PC.Buildings
{
	/// <summary>The derelict encounter manager's state: the derelict modules the city has visited.</summary>
	[Serializable]
	public class PCBuildingDerelictEncounterManagerState
	{
		public List<PCBuildingDerelictModule> VisitedModules = new List<PCBuildingDerelictModule>();
	}
}
