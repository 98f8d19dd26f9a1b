using System;
using System.Collections.Generic;

namespace PC
{
	/// <summary>A district's citizens and the travellers staying there.</summary>
	[Serializable]
	public class PCClusterCitizenManager
	{
		public List<PCCitizen> Citizens = new List<PCCitizen>();
		public int Travelers;

		public int GetTravelersCount() => Travelers;
	}
}
