using System;
using System.Collections.Generic;
using PC.Citizens;

namespace PC
{
	/// <summary>The resource manager's saved state: every resource and which tribe a people resource counts.</summary>
	[Serializable]
	public class PCResourceManagerState
	{
		public List<PCResource> Resources = new List<PCResource>();
		public Dictionary<PCResource, PCCitizenTribe> TribesByHumanResource = new Dictionary<PCResource, PCCitizenTribe>();
	}
}
