using System;
using System.Collections.Generic;
using System.Linq;

namespace PC.GameEvents
{
	/// <summary>Every crisis of the game, each raised under the flag of its id.</summary>
	[Serializable]
	public class PCGameEventCrisesAssetSet
	{
		public List<PCGameEventCrisesAsset> Crises = new List<PCGameEventCrisesAsset>();

		/// <summary>The crisis raised under that flag, or null.</summary>
		public PCGameEventCrisesAsset GetCategory(string flag) => Crises.FirstOrDefault(crisis => crisis.Data.ID == flag);
	}
}
