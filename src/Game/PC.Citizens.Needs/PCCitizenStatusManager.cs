using System;
using System.Collections.Generic;
using System.Linq;

namespace PC.Citizens.Needs
{
	/// <summary>The statuses a citizen has now.</summary>
	[Serializable]
	public class PCCitizenStatusManager
	{
		public List<PCCitizenStatusInstance> ActiveStatuses = new List<PCCitizenStatusInstance>();

		public bool HasActiveStatus(string statusId) => ActiveStatuses.Any(status => status.GetId() == statusId);
	}
}
