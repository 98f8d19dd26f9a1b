using System;
using System.Collections.Generic;
using VM;

namespace PC.Citizens
{
	/// <summary>The citizens working at a function, and its emergency shift.</summary>
	public class PCCitizenWorkforce : VMSerializableScriptableObject
	{
		public List<PCCitizen> WorkingCitizens = new List<PCCitizen>();
		public bool IsEmergencyShiftActive;
		public bool IsEmergencyShiftEnabled;

		public event Action<PCCitizenWorkforce> EventWorkforceValueChanged;
	}
}
