using System;
using System.Collections.Generic;

namespace PC.Citizens
{
	/// <summary>Every tribe skill of the game.</summary>
	[Serializable]
	public class PCCitizenSkillAssetSet
	{
		public List<PCCitizenSkillAsset> Assets = new List<PCCitizenSkillAsset>();

		public List<PCCitizenSkillAsset> GetAssets() => Assets;
	}
}
