using System;
using System.Collections.Generic;
using PC.Buildings;
using UnityEngine;
using VM;

namespace PC
{
	/// <summary>The citizens a building holds (residents, or travellers waiting at a pier), those moving in, and its places; tells when they change.</summary>
	public class PCBuildingFunctionModuleCitizensHolder : VMSerializableScriptableObject
	{
		public List<PCCitizen> AccommodatedCitizens = new List<PCCitizen>();
		/// <summary>The citizens on their way to live here.</summary>
		public List<PCCitizen> CitizensDuringRelocation = new List<PCCitizen>();
		[SerializeField] int Slots;

		public event Action<PCCitizen> EventCitizenAdded;
		public event Action<PCCitizen> EventCitizenRemoved;
		public event Action<PCBuildingFunctionModuleCitizensHolder> EventAccommodatedCitizensValueChanged;

		/// <summary>The function the residents live in; set by it.</summary>
		public PCBuildingFunctionAbstract RootFunction { get; internal set; }

		public int SlotsInUse => AccommodatedCitizens.Count;

		/// <summary>
		/// Its places: in a building's function, the function's capacity plus what the building's traits add to it;
		/// else (travellers at a pier) the number it is given.
		/// </summary>
		public int TotalSlots
		{
			get
			{
				if (!RootFunction || !RootFunction.Function) return Slots;
				var traits = RootFunction.BuildingInstance.Building.BuildingTraitsManager;
				return RootFunction.Function.Capacity + (traits ? traits.GetIntModifier(EBuildingModifiers.Capacity) : 0);
			}
			set => Slots = value;
		}

		/// <summary>A holder of the same places, no one in it, for a new building.</summary>
		public PCBuildingFunctionModuleCitizensHolder CopyEmpty()
		{
			var copy = CreateInstance<PCBuildingFunctionModuleCitizensHolder>();
			copy.Slots = Slots;
			return copy;
		}

		void OnEnable() => AccommodatedCitizens.ForEach(citizen => citizen.Residence = this);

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
