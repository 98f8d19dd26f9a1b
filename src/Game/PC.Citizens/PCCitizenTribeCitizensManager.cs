using System;
using System.Collections.Generic;
using System.Linq;
using PC.Citizens.Needs;
using UnityEngine;

namespace PC.Citizens
{
	/// <summary>A tribe's citizens: who is idle, who has which status, deaths this month; tells when they change.</summary>
	[Serializable]
	public class PCCitizenTribeCitizensManager
	{
		[field: SerializeField] public int TotalCitizenDeathsInCurrentMonthCount { get; private set; }

		internal PCCitizenTribe Tribe;

		public event Action CitizenCountUpdated;
		public event Action<PCCitizenTribe, PCCitizenStatusInstance> EventNonSerializedCitizenStatusAdded;
		public event Action<PCCitizenTribe, PCCitizenStatusInstance> EventNonSerializedCitizenStatusRemoved;
		/// <summary>A citizen of the tribe got or lost a status.</summary>
		public event Action<PCCitizenTribe, PCCitizenStatusInstance> EventCitizenStatusChanged;

		public List<PCCitizen> GetCitizens() => Tribe.Citizens;

		/// <summary>The tribe's citizens; with onlyInClusters, those away from every district are left out.</summary>
		public int GetTotalCitizensCount(bool onlyInClusters = false) => Tribe.Citizens.Count(citizen => !onlyInClusters || citizen.ClusterCitizenManager);

		public int GetTotalCitizensWithActiveStatus(string statusId) => Tribe.Citizens.Count(citizen => citizen.StatusManager.HasActiveStatus(statusId));

		/// <summary>The citizens with no workplace; with onlyInClusters, those away from every district (travelling) are left out.</summary>
		public List<PCCitizen> GetIdleCitizens(bool onlyInClusters = false) =>
			Tribe.Citizens.Where(citizen => !citizen.Workplace && (!onlyInClusters || citizen.ClusterCitizenManager)).ToList();

		/// <summary>The id of each status of that category, once per citizen who has it.</summary>
		public List<string> GetAllActivatedStatusesForCategory(string categoryId) =>
			Tribe.Citizens.SelectMany(citizen => citizen.StatusManager.ActiveStatuses).Where(status => status.CategoryAsset.Data.ID == categoryId).Select(status => status.GetId()).ToList();

		/// <summary>Every status that any citizen of the tribe has, once.</summary>
		public List<PCCitizenStatusInstance> GetAllActivatedStatusesAmongCitizens() =>
			Tribe.Citizens.SelectMany(citizen => citizen.StatusManager.ActiveStatuses).Distinct().ToList();

		internal void InvokeCitizenStatusAdded(PCCitizenStatusInstance status)
		{
			EventNonSerializedCitizenStatusAdded?.Invoke(Tribe, status);
			EventCitizenStatusChanged?.Invoke(Tribe, status);
		}

		internal void InvokeCitizenStatusRemoved(PCCitizenStatusInstance status)
		{
			EventNonSerializedCitizenStatusRemoved?.Invoke(Tribe, status);
			EventCitizenStatusChanged?.Invoke(Tribe, status);
		}

		internal void InvokeCitizenCountUpdated() => CitizenCountUpdated?.Invoke();
	}
}
