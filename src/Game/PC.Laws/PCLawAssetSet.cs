using System;
using System.Collections.Generic;

namespace PC.Laws
{
	/// <summary>Every law asset of the game, among them those the districts window names.</summary>
	[Serializable]
	public class PCLawAssetSet
	{
		public List<PCLawAsset> Assets = new List<PCLawAsset>();
		/// <summary>The law that lets the player divide the city into districts.</summary>
		public PCLawAsset DistrictAdministration;
		/// <summary>The law that lets districts manage their workers by themselves.</summary>
		public PCLawAsset DistrictAutonomy;

		public List<PCLawAsset> GetAssets() => Assets;
	}
}
