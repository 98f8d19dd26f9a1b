using System;
using System.Collections.Generic;

namespace PC.Laws
{
	/// <summary>Every law asset of the game.</summary>
	[Serializable]
	public class PCLawAssetSet
	{
		public List<PCLawAsset> Assets = new List<PCLawAsset>();

		public List<PCLawAsset> GetAssets() => Assets;
	}
}
