using System;

namespace PC.Laws
{
	/// <summary>The game's laws, among them those the districts window names.</summary>
	[Serializable]
	public class PCLawAssetSet
	{
		/// <summary>The law that lets the player divide the city into districts.</summary>
		public PCLawAsset DistrictAdministration;
		/// <summary>The law that lets districts manage their workers by themselves.</summary>
		public PCLawAsset DistrictAutonomy;
	}
}
