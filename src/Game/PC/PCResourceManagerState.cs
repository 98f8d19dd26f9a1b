using System;
using System.Collections.Generic;
using PC.Citizens;

namespace PC
{
	/// <summary>
	/// The resource manager's saved state: every resource, which tribe a people resource counts, and the
	/// ration one person eats a day.
	/// </summary>
	[Serializable]
	public class PCResourceManagerState
	{
		public List<PCResource> Resources = new List<PCResource>();
		public Dictionary<PCResource, PCCitizenTribe> TribesByHumanResource = new Dictionary<PCResource, PCCitizenTribe>();
		public PCResourceSet DayRation;
	}
}
