using System;
using System.Collections.Generic;
using System.Linq;
using PC.Extensions;

namespace PC.Citizens.Needs
{
	/// <summary>The statuses a citizen has now, and the timers of those that end.</summary>
	[Serializable]
	public class PCCitizenStatusManager
	{
		/// <summary>What a status does to its citizen, as the statuses table names it.</summary>
		public enum StatusEffect
		{
			ChanceToSpreadTheDisease
		}

		public List<PCCitizenStatusInstance> ActiveStatuses = new List<PCCitizenStatusInstance>();
		public Dictionary<PCCitizenStatusInstance, PCCitizenStatusTimeout> StatusTimeouts = new Dictionary<PCCitizenStatusInstance, PCCitizenStatusTimeout>();

		/// <summary>Every active status with its timer; null for a status that lasts.</summary>
		public Dictionary<PCCitizenStatusInstance, PCCitizenStatusTimeout> ActiveStatusesTimeouts =>
			ActiveStatuses.ToDictionary(status => status, status => StatusTimeouts.TryGetValue(status, out var timeout) ? timeout : null);

		/// <summary>The active statuses that have the effect.</summary>
		public List<PCCitizenStatusInstance> GetCitizenStatusInstancesThatContainEffectById(StatusEffect effect) =>
			ActiveStatuses.Where(status => status.Data.Effects.Any(found => EnumHelpers<StatusEffect>.Convert(found.Item1) == effect)).ToList();

		public bool HasActiveStatus(string statusId) => ActiveStatuses.Any(status => status.GetId() == statusId);
	}
}
