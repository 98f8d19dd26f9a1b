using System;
using System.Collections.Generic;
using System.Linq;

namespace PC.Citizens
{
	/// <summary>The citizen manager's state: the tribes and the citizens.</summary>
	[Serializable]
	public class PCCitizenManagerState
	{
		public List<PCCitizenTribe> Tribes = new List<PCCitizenTribe>();
		public List<PCCitizen> Citizens = new List<PCCitizen>();

		public List<PCCitizenTribe> CachedActiveTribes => GetActiveTribes();

		public List<PCCitizenTribe> GetActiveTribes() => Tribes.Where(tribe => tribe.IsActive).ToList();
	}
}
