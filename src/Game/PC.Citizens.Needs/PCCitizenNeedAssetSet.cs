/*
 * Wraps a serializable list of need assets; GetAssets returns that list itself, so callers' edits
 * change the set.
 */
using System;
using System.Collections.Generic;

namespace PC.Citizens.Needs
{
	/// <summary>Every need of the game.</summary>
	[Serializable]
	public class PCCitizenNeedAssetSet
	{
		public List<PCCitizenNeedAsset> Assets = new List<PCCitizenNeedAsset>();

		public List<PCCitizenNeedAsset> GetAssets() => Assets;
	}
}
