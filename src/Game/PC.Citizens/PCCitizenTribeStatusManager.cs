using System;
using System.Collections.Generic;
using UnityEngine;

namespace PC.Citizens
{
	/// <summary>The statuses that hold for a whole tribe (an exile, a death in the tribe, a law...), each group under its id.</summary>
	[Serializable]
	public class PCCitizenTribeStatusManager
	{
		[SerializeField] Dictionary<string, List<PCCitizenTribeStatusInstance>> ActiveTribeStatuses = new Dictionary<string, List<PCCitizenTribeStatusInstance>>();

		public Dictionary<string, List<PCCitizenTribeStatusInstance>> ProvideActiveTribeStatuses => ActiveTribeStatuses;
	}
}
