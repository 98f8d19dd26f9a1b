/*
 * Keeps the trait assets in a serializable list; GetAssets returns that same list.
 */
using System;
using System.Collections.Generic;

namespace PC.Traits
{
	/// <summary>Every trait of the game.</summary>
	[Serializable]
	public class PCTraitAssetSet
	{
		public List<PCTraitAsset> Assets = new List<PCTraitAsset>();

		public List<PCTraitAsset> GetAssets() => Assets;
	}
}
