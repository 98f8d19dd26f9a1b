using System;
using System.Collections.Generic;
using System.Linq;

namespace PC
{
	/// <summary>A district's citizens, the travellers staying there and how its workers are assigned.</summary>
	[Serializable]
	public class PCClusterCitizenManager
	{
		public List<PCCitizen> Citizens = new List<PCCitizen>();
		public int Travelers;
		public PCWorkforceDistributor WorkforceDistributor = new PCWorkforceDistributor();
		public PCClusterCrimeManager ClusterCrimeManager = new PCClusterCrimeManager();

		/// <summary>Set by the district.</summary>
		public PCCluster Cluster { get; internal set; }

		public int GetTravelersCount() => Travelers;

		public int GetCitizensInClusterWithActiveStatus(string statusId) => Citizens.Count(citizen => citizen.StatusManager.HasActiveStatus(statusId));

		/// <summary>A manager reads as true while it exists, as the citizens' district checks do.</summary>
		public static implicit operator bool(PCClusterCitizenManager manager) => manager != null;
	}
}
