using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VM;

namespace PC.Citizens
{
	/// <summary>
	/// The citizens working at a function or a construction: who provides the work, its slots per
	/// skill, its emergency shift, whether its work is stopped; tells when its citizens or state change.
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

		public event Action<PCCitizenWorkforce> EventWorkforceValueChanged;
		public event Action<PCCitizenWorkforce, PCCitizen> EventCitizenAdded;
		public event Action<PCCitizenWorkforce, PCCitizen> EventCitizenRemoved;
		public event Action EventNonSerializedEmergencyShiftEnabledChanged;

		public bool IsWorkStopped => WorkStopped;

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
			if (citizen.Workplace == this) citizen.Workplace = null;
			EventCitizenRemoved?.Invoke(this, citizen);
			EventWorkforceValueChanged?.Invoke(this);
		}

		public void StopWork() => SetWorkStopped(true);

		public void StartWork() => SetWorkStopped(false);

		void SetWorkStopped(bool stopped)
		{
			WorkStopped = stopped;
			EventWorkforceValueChanged?.Invoke(this);
		}
	}
}
