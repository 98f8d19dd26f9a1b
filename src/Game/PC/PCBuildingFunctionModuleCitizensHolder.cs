using System;
using System.Collections.Generic;
using VM;

namespace PC
{
	/// <summary>The citizens a building holds (residents, or travellers waiting at a pier) and its places; tells when they change.</summary>
	public class PCBuildingFunctionModuleCitizensHolder : VMSerializableScriptableObject
	{
		public List<PCCitizen> AccommodatedCitizens = new List<PCCitizen>();
		public int TotalSlots;

		public event Action<PCCitizen> EventCitizenAdded;
		public event Action<PCCitizen> EventCitizenRemoved;
		public event Action<PCBuildingFunctionModuleCitizensHolder> EventAccommodatedCitizensValueChanged;

		public int SlotsInUse => AccommodatedCitizens.Count;

		public void AddCitizen(PCCitizen citizen)
		{
			AccommodatedCitizens.Add(citizen);
			EventCitizenAdded?.Invoke(citizen);
			EventAccommodatedCitizensValueChanged?.Invoke(this);
		}

		public void RemoveCitizen(PCCitizen citizen)
		{
			if (!AccommodatedCitizens.Remove(citizen)) return;
			EventCitizenRemoved?.Invoke(citizen);
			EventAccommodatedCitizensValueChanged?.Invoke(this);
		}
	}
}
