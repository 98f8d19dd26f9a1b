using System;
using System.Collections.Generic;

namespace PC.TechTree
{
	/// <summary>The tech tree's state: its perks by id, and the perks that the camps' upgrades wait for.</summary>
	[Serializable]
	public class PCTechTreeManagerState
	{
		public Dictionary<string, PCTechTreePerk> PerksById = new Dictionary<string, PCTechTreePerk>();
		/// <summary>Lets scavenger camps stand on rooftops.</summary>
		public PCTechTreePerk ScavengerCampClimbingPerk;
		/// <summary>Lets a scavenger camp become a warehouse.</summary>
		public PCTechTreePerk ScavengerCampToWarehouse;
	}
}
