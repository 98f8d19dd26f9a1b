using System;
using System.Collections.Generic;
using System.Linq;
using PC.Citizens;

namespace PC
{
	/// <summary>
	/// A district's citizens, the travellers staying there, how its workers are assigned, its crime,
	/// and the transfer the player is planning; tells when its citizens change.
	/// </summary>
	[Serializable]
	public class PCClusterCitizenManager
	{
		public HashSet<PCCitizen> Citizens = new HashSet<PCCitizen>();
		public int Travelers;
		public PCWorkforceDistributor WorkforceDistributor = new PCWorkforceDistributor();
		public PCClusterCrimeManager ClusterCrimeManager = new PCClusterCrimeManager();
		/// <summary>The planned transfer: the citizens it brings from other districts and those it takes away.</summary>
		public List<PCCitizen> PlannedIncomingCitizens = new List<PCCitizen>();
		public List<PCCitizen> PlannedOutgoingCitizens = new List<PCCitizen>();

		/// <summary>Set by the district.</summary>
		public PCCluster Cluster { get; internal set; }

		public event Action EventNonSerializedCitizensRefreshed;

		public int GetTravelersCount() => Travelers;

		public int GetCitizensInClusterWithActiveStatus(string statusId) => Citizens.Count(citizen => citizen.StatusManager.HasActiveStatus(statusId));

		public int GetCitizenCount() => Citizens.Count;

		/// <summary>The citizens with no workplace.</summary>
		public int GetIdleCitizenCount() => Citizens.Count(citizen => !citizen.Workplace);

		public int GetTotalSickCitizens() => Citizens.Count(citizen => citizen.CitizenDiseaseManager.IsSick());

		/// <summary>The tribe's citizens here; without allowSick, the sick are left out.</summary>
		public int GetCitizenOfTribeCount(PCCitizenTribe tribe, bool allowSick = true) => Citizens.Count(citizen => citizen.Tribe == tribe && (allowSick || !citizen.CitizenDiseaseManager.IsSick()));

		/// <summary>The tribe's citizens here with no workplace; without allowSick, the sick are left out.</summary>
		public int GetIdleCitizenOfTribeCount(PCCitizenTribe tribe, bool allowSick = false) => Citizens.Count(citizen => citizen.Tribe == tribe && !citizen.Workplace && (allowSick || !citizen.CitizenDiseaseManager.IsSick()));

		/// <summary>The citizens the district would have once the planned transfer is done.</summary>
		public HashSet<PCCitizen> CalculateTransferSimulationPool()
		{
			var pool = new HashSet<PCCitizen>(Citizens);
			pool.ExceptWith(PlannedOutgoingCitizens);
			pool.UnionWith(PlannedIncomingCitizens);
			return pool;
		}

		/// <summary>The citizen comes to live in the district.</summary>
		public void AddCitizen(PCCitizen citizen)
		{
			if (!Citizens.Add(citizen)) return;
			citizen.ClusterCitizenManager = this;
			EventNonSerializedCitizensRefreshed?.Invoke();
		}

		/// <summary>The citizen leaves the district.</summary>
		public void RemoveCitizen(PCCitizen citizen)
		{
			if (!Citizens.Remove(citizen)) return;
			if (citizen.ClusterCitizenManager == this) citizen.ClusterCitizenManager = null;
			EventNonSerializedCitizensRefreshed?.Invoke();
		}

		/// <summary>A manager reads as true while it exists, as the citizens' district checks do.</summary>
		public static implicit operator bool(PCClusterCitizenManager manager) => manager != null;
	}
}
