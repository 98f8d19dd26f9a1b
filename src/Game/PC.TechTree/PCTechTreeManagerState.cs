using System;
using System.Collections.Generic;

namespace PC.TechTree
{
	/// <summary>The tech tree's state: its perks by id, and the perk that lets a scavenger camp become a storage.</summary>
	[Serializable]
	public class PCTechTreeManagerState
	{
		public Dictionary<string, PCTechTreePerk> PerksById = new Dictionary<string, PCTechTreePerk>();
		public PCTechTreePerk ScavengerCampToWarehouse;
	}
}
