/*
 * Keeps the category assets in a serialized list; GetAssets hands back that same list, not a copy.
 */
using System;
using System.Collections.Generic;

namespace PC.TechTree
{
	/// <summary>Every category of the tech tree.</summary>
	[Serializable]
	public class PCTechTreeCategoryAssetSet
	{
		public List<PCTechTreeCategoryAsset> Assets = new List<PCTechTreeCategoryAsset>();

		public List<PCTechTreeCategoryAsset> GetAssets() => Assets;
	}
}
