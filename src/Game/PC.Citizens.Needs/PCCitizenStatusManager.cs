using System;
using System.Collections.Generic;
using System.Linq;

namespace PC.Citizens.Needs
{
	/// <summary>The statuses a citizen has now, and the timers of those that end.</summary>
	[Serializable]
	public class PCCitizenStatusManager
	{
		public List<PCCitizenStatusInstance> ActiveStatuses = new List<PCCitizenStatusInstance>();
		public Dictionary<PCCitizenStatusInstance, PCCitizenStatusTimeout> StatusTimeouts = new Dictionary<PCCitizenStatusInstance, PCCitizenStatusTimeout>();

		/// <summary>Every active status with its timer; null for a status that lasts.</summary>
		public Dictionary<PCCitizenStatusInstance, PCCitizenStatusTimeout> ActiveStatusesTimeouts =>
			ActiveStatuses.ToDictionary(status => status, status => StatusTimeouts.TryGetValue(status, out var timeout) ? timeout : null);

		public bool HasActiveStatus(string statusId) => ActiveStatuses.Any(status => status.GetId() == statusId);
	}
}
