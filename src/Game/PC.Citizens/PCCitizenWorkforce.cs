using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VM;

namespace PC.Citizens
{
	/// <summary>
	/// The citizens working at a function or a construction: who provides the work, its slots per
	/// skill, the tribe it prefers, its emergency shift, whether its work is stopped; tells when its
	/// citizens or state change.
	/// </summary>
	public class PCCitizenWorkforce : VMSerializableScriptableObject
	{
		public List<PCCitizen> WorkingCitizens = new List<PCCitizen>();
		[SerializeField] PCStructureContent WorkforceProvider;
		[SerializeField] int Slots;
		public List<PCCitizenWorkforceSkillSlots> WorkforceSkillsSlots = new List<PCCitizenWorkforceSkillSlots>();
		public bool IsEmergencyShiftActive;
		[SerializeField] bool EmergencyShiftEnabled;
		[SerializeField] bool WorkStopped;
		[SerializeField] PCCitizenTribe Preferred;

		public event Action<PCCitizenWorkforce> EventWorkforceValueChanged;
		public event Action<PCCitizenWorkforce, PCCitizen> EventCitizenAdded;
		public event Action<PCCitizenWorkforce, PCCitizen> EventCitizenRemoved;
		public event Action EventNonSerializedEmergencyShiftEnabledChanged;
		public event Action EventNonSerializedPreferredTribeChanged;
		public event Action EventNonSerializedStopProductionChanged;
		public event Action<PCCitizenWorkforce> EventNonSerializedUnskilledWorkSlotsChanged;
		public event Action<PCCitizenWorkforce> EventResourceDailyProductionChanged;

		public bool IsWorkStopped => WorkStopped;

		/// <summary>The tribe whose citizens the workforce takes; none for any tribe.</summary>
		public PCCitizenTribe PreferredTribe => Preferred;

		/// <summary>The function the workforce works for: the one its building runs.</summary>
		public PCBuildingFunctionAbstract CurrentFunction => WorkforceProvider is PCBuildingInstance building ? building.ActiveFunction : null;

		/// <summary>How the district of its building hands out workers; none away from a district.</summary>
		public PCWorkforceDistributor WorkforceDistributor => WorkforceProvider is PCBuildingInstance building && building.ClusterInfo && building.ClusterInfo.Cluster
			? building.ClusterInfo.Cluster.ClusterCitizenManager.WorkforceDistributor : null;

		/// <summary>The emergency shift is on; turning it on or off tells.</summary>
		public bool IsEmergencyShiftEnabled
		{
			get => EmergencyShiftEnabled;
			set
			{
				EmergencyShiftEnabled = value;
				EventNonSerializedEmergencyShiftEnabledChanged?.Invoke();
			}
		}

		/// <summary>The building or construction whose work this is.</summary>
		public PCStructureContent GetWorkforceProvider() => WorkforceProvider;

		public int GetTotalWorkforceCount() => WorkingCitizens.Count;

		public int GetWorkforceSlots() => Slots;

		/// <summary>Links its slots to it.</summary>
		void OnEnable() => WorkforceSkillsSlots.ForEach(slots => slots.Workforce = this);

		/// <summary>A workforce like this one for another building: the same slots, none of them opened or filled.</summary>
		public PCCitizenWorkforce CopyEmptyFor(PCStructureContent provider)
		{
			var copy = CreateInstance<PCCitizenWorkforce>();
			copy.WorkforceProvider = provider;
			copy.Slots = Slots;
			copy.WorkforceSkillsSlots = WorkforceSkillsSlots.Select(slots => new PCCitizenWorkforceSkillSlots { Skill = slots.Skill, MaxSlotsCount = slots.MaxSlotsCount, Workforce = copy }).ToList();
			return copy;
		}

		/// <summary>The work its citizens at the workplace put in a tick, nothing while its work is stopped.</summary>
		public int GetCalculatedProductionPoints() => WorkStopped ? 0 : WorkingCitizens.Where(citizen => citizen.IsInWorkplace()).Sum(citizen => citizen.Productivity);

		/// <summary>The workers at the workplace, waiting to be sent on a task.</summary>
		public int GetWaitingForTaskWorkers() => WorkingCitizens.Count(citizen => citizen.IsInWorkplace());

		/// <summary>The citizen is employed here.</summary>
		public void AddCitizen(PCCitizen citizen)
		{
			if (WorkingCitizens.Contains(citizen)) return;
			WorkingCitizens.Add(citizen);
			citizen.Workplace = this;
			EventCitizenAdded?.Invoke(this, citizen);
			EventWorkforceValueChanged?.Invoke(this);
		}

		/// <summary>The citizen leaves this work.</summary>
		public void RemoveCitizen(PCCitizen citizen)
		{
			if (!WorkingCitizens.Remove(citizen)) return;
			WorkforceSkillsSlots.ForEach(slots => slots.AssignedCitizens.Remove(citizen));
			if (citizen.Workplace == this) citizen.Workplace = null;
			EventCitizenRemoved?.Invoke(this, citizen);
			EventWorkforceValueChanged?.Invoke(this);
		}

		/// <summary>
		/// The citizen takes a slot here (the given one, else the first of its skills with room), leaving
		/// any other workplace; a slot full of opened places opens one more.
		/// </summary>
		public bool TryToAddWorker(PCCitizen citizen, PCCitizenWorkforceSkillSlots slots)
		{
			if (!citizen || WorkingCitizens.Contains(citizen)) return false;
			slots = slots ?? WorkforceSkillsSlots.Where(candidate => candidate.Accepts(citizen) && candidate.AssignedCitizens.Count < candidate.MaxSlotsCount)
				.OrderByDescending(candidate => candidate.FreeSlotsCount).FirstOrDefault();
			if (slots == null || !slots.Accepts(citizen) || slots.AssignedCitizens.Count >= slots.MaxSlotsCount) return false;
			if (citizen.Workplace) citizen.Workplace.RemoveCitizen(citizen);
			slots.OpenedSlots = Mathf.Max(slots.OpenedSlots, slots.AssignedCitizens.Count + 1);
			slots.AssignedCitizens.Add(citizen);
			AddCitizen(citizen);
			return true;
		}

		/// <summary>
		/// The opened, unfilled slots take idle citizens of the district that fit: of the slot's skill, let
		/// in by the function, below the most experience where it teaches, of the preferred tribe if any.
		/// </summary>
		public void FillFreeSlots(PCCitizenWorkforceSkillSlots slots)
		{
			var district = WorkforceProvider is PCBuildingInstance building && building.ClusterInfo && building.ClusterInfo.Cluster
				? building.ClusterInfo.Cluster.ClusterCitizenManager : null;
			if (!district) return;
			var filter = CurrentFunction as IPCBuildingCitizenTribeFilterHandlerProvider;
			var candidates = (filter == null ? district.IdleCitizens : district.GetIdleCitizenOfTribes(filter.GetCitizenTribeFilterHandler().CitizenTribeFilter.GetAllowedTribes().ToList()))
				.Where(citizen => slots.Accepts(citizen) && (!Preferred || citizen.Tribe == Preferred)
					&& (!(CurrentFunction is IPCBuildingFunctionModuleExperienceGatheringHandlerProvider) || citizen.Tribe.TribeExperience.ExperienceValue < citizen.Tribe.TribeExperience.MaxExperienceValue));
			foreach (var citizen in candidates.Take(slots.FreeSlotsCount).ToList())
			{
				slots.AssignedCitizens.Add(citizen);
				AddCitizen(citizen);
			}
		}

		/// <summary>The workforce takes citizens of that tribe only (none: any); tells of it.</summary>
		public void SetPreferredTribeAndInvokeEventChanged(PCCitizenTribe tribe)
		{
			Preferred = tribe;
			EventNonSerializedPreferredTribeChanged?.Invoke();
		}

		/// <summary>Tells that what the workforce makes a day changed.</summary>
		public void RaiseEventResourceDailyProductionChanged() => EventResourceDailyProductionChanged?.Invoke(this);

		public void StopWork() => SetWorkStopped(true);

		public void StartWork() => SetWorkStopped(false);

		void SetWorkStopped(bool stopped)
		{
			WorkStopped = stopped;
			EventWorkforceValueChanged?.Invoke(this);
			EventNonSerializedStopProductionChanged?.Invoke();
		}
	}
}
