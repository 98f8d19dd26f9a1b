using System;
using System.Collections.Generic;

namespace PC.TechTree
{
	/// <summary>The tech tree's state: its perks by id, the perks that the camps' upgrades wait for, and the shallow-water road's.</summary>
	[Serializable]
	public class PCTechTreeManagerState
	{
		public Dictionary<string, PCTechTreePerk> PerksById = new Dictionary<string, PCTechTreePerk>();
		/// <summary>Lets scavenger camps stand on rooftops.</summary>
		public PCTechTreePerk ScavengerCampClimbingPerk;
		/// <summary>Lets a scavenger camp become a warehouse.</summary>
		public PCTechTreePerk ScavengerCampToWarehouse;
		/// <summary>Lets roads cross shallow water, at a cost of its own.</summary>
		public PCTechTreePerk ShallowWaterRoad;

		/// <summary>A state reads as true while it exists, as the view models' teardown checks do.</summary>
		public static implicit operator bool(PCTechTreeManagerState state) => state != null;
	}
}
