using System;
using System.Collections.Generic;
using UnityEngine;
using VM;

namespace PC.Citizens
{
	/// <summary>The citizens working at a function or a construction: who provides the work, its slots, its emergency shift.</summary>
	public class PCCitizenWorkforce : VMSerializableScriptableObject
	{
		public List<PCCitizen> WorkingCitizens = new List<PCCitizen>();
		[SerializeField] PCStructureContent WorkforceProvider;
		[SerializeField] int Slots;
		public bool IsEmergencyShiftActive;
		public bool IsEmergencyShiftEnabled;

		public event Action<PCCitizenWorkforce> EventWorkforceValueChanged;

		/// <summary>The building or construction whose work this is.</summary>
		public PCStructureContent GetWorkforceProvider() => WorkforceProvider;

		public int GetTotalWorkforceCount() => WorkingCitizens.Count;

		public int GetWorkforceSlots() => Slots;
	}
}
