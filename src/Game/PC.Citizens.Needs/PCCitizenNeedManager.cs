using System;
using System.Collections.Generic;

namespace PC.Citizens.Needs
{
	/// <summary>A citizen's needs.</summary>
	[Serializable]
	public class PCCitizenNeedManager
	{
		public List<PCCitizenNeedInstance> Needs = new List<PCCitizenNeedInstance>();
	}
}
