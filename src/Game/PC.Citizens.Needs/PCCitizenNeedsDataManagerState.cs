using System;
using System.Collections.Generic;
using System.Linq;

namespace PC.Citizens.Needs
{
	/// <summary>The needs data manager's state: the activity fulfilments by id; counts the statuses that citizens have.</summary>
	[Serializable]
	public class PCCitizenNeedsDataManagerState
	{
		public Dictionary<string, PCCitizenFulfillmentInstance> ActivitiesFulfillmentsByID = new Dictionary<string, PCCitizenFulfillmentInstance>();

		/// <summary>Of one category: the citizens with any of its statuses, and the citizens with each status.</summary>
		public class StatusesInCategoryCount
		{
			public int TotalCount;
			public Dictionary<PCCitizenStatusInstance, int> StatusesCount = new Dictionary<PCCitizenStatusInstance, int>();
		}

		/// <summary>Per category of that type that any of the citizens has a status of: how many have it.</summary>
		public Dictionary<PCCitizenStatusCategoryAsset, StatusesInCategoryCount> GetStatusesInCategoryCountByType(List<PCCitizen> citizens, PCDataCitizenStatusesCategoriesTuple.EType type)
		{
			var counts = new Dictionary<PCCitizenStatusCategoryAsset, StatusesInCategoryCount>();
			foreach (var citizen in citizens)
			{
				foreach (var byCategory in citizen.StatusManager.ActiveStatuses.Where(status => status.CategoryAsset.Data.Type == type).GroupBy(status => status.CategoryAsset))
				{
					if (!counts.TryGetValue(byCategory.Key, out var count)) counts[byCategory.Key] = count = new StatusesInCategoryCount();
					count.TotalCount++;
					foreach (var status in byCategory.Distinct())
					{
						count.StatusesCount[status] = count.StatusesCount.TryGetValue(status, out int holders) ? holders + 1 : 1;
					}
				}
			}
			return counts;
		}
	}
}
