using System;
using System.Collections.Generic;
using System.Linq;

namespace PC.Citizens
{
	/// <summary>
	/// The citizen manager's state: the tribes, the citizens and the game's skills and ideologies; tells
	/// when the idle count, the active tribes or any citizen's statuses change.
	/// </summary>
	[Serializable]
	public class PCCitizenManagerState
	{
		public List<PCCitizenTribe> Tribes = new List<PCCitizenTribe>();
		public List<PCCitizen> Citizens = new List<PCCitizen>();
		public Dictionary<string, PCCitizenSkill> SkillsById = new Dictionary<string, PCCitizenSkill>();
		public Dictionary<string, PCCitizenIdeology> IdeologyById = new Dictionary<string, PCCitizenIdeology>();
		/// <summary>Over the whole run: the citizens the city has had, those killed, and every tribe that came.</summary>
		public int CumulativeCitizenCount;
		public int CumulativeKilledCitizenCount;
		public List<PCCitizenTribe> CumulativeTribes = new List<PCCitizenTribe>();

		public event Action EventFreeCitizenCountChanged;
		public event Action EventNonSerializedActiveTribesChanged;
		public event Action<PCCitizenTribe> EventCitizenStatusChanged;

		public List<PCCitizenTribe> CachedActiveTribes => GetActiveTribes();

		/// <summary>Every tribe's leader and candidates, by their id.</summary>
		public Dictionary<string, PCCitizenLeader> LeadersById => Tribes
			.SelectMany(tribe => tribe.TribeLeaderManager.LeadersPool.Prepend(tribe.TribeLeader))
			.Where(leader => leader).Distinct().ToDictionary(leader => leader.GetId());

		public List<PCCitizenTribe> GetActiveTribes() => Tribes.Where(tribe => tribe.IsActive).ToList();

		/// <summary>The active tribes that are not to be exiled: those that stay.</summary>
		public List<PCCitizenTribe> GetActiveNotExiledTribes() => Tribes.Where(tribe => tribe.IsActive && !tribe.WasExiled).ToList();

		internal void InvokeFreeCitizenCountChanged() => EventFreeCitizenCountChanged?.Invoke();

		internal void InvokeActiveTribesChanged() => EventNonSerializedActiveTribesChanged?.Invoke();

		internal void InvokeCitizenStatusChanged(PCCitizenTribe tribe) => EventCitizenStatusChanged?.Invoke(tribe);

		/// <summary>A state reads as true while it exists, as the view models' teardown checks do.</summary>
		public static implicit operator bool(PCCitizenManagerState state) => state != null;
	}
}
