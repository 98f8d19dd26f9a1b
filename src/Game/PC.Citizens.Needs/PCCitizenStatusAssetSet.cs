using System;
using System.Collections.Generic;
using System.Linq;

namespace PC.Citizens.Needs
{
	/// <summary>Every status of the game.</summary>
	[Serializable]
	public class PCCitizenStatusAssetSet
	{
		public List<PCCitizenStatusInstance> Statuses = new List<PCCitizenStatusInstance>();

		/// <summary>The category of the status with that id, or null.</summary>
		public PCCitizenStatusCategoryAsset GetCategory(string statusId) => Statuses.FirstOrDefault(status => status.GetId() == statusId)?.CategoryAsset;
	}
}
