using System;
using System.Collections.Generic;

namespace PC.TechTree
{
	/// <summary>Every perk asset of the tech tree.</summary>
	[Serializable]
	public class PCTechTreePerkAssetSet
	{
		public List<PCTechTreePerkAsset> Assets = new List<PCTechTreePerkAsset>();

		public List<PCTechTreePerkAsset> GetAssets() => Assets;
	}
}
