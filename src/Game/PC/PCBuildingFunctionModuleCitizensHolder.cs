using System;
using System.Collections.Generic;
using PC.Buildings;
using VM;

namespace PC
{
	/// <summary>The citizens living in a building, and those moving in; tells when its residents change.</summary>
	public class PCBuildingFunctionModuleCitizensHolder : VMSerializableScriptableObject
	{
		public List<PCCitizen> AccommodatedCitizens = new List<PCCitizen>();
		/// <summary>The citizens on their way to live here.</summary>
		public List<PCCitizen> CitizensDuringRelocation = new List<PCCitizen>();

		public event Action<PCBuildingFunctionModuleCitizensHolder> EventAccommodatedCitizensValueChanged;

		/// <summary>The function the residents live in; set by it.</summary>
		public PCBuildingFunctionAbstract RootFunction { get; internal set; }

		/// <summary>Its places: the function's capacity, with what the building's traits add.</summary>
		public int TotalSlots
		{
			get
			{
				var traits = RootFunction.BuildingInstance ? RootFunction.BuildingInstance.BuildingInstanceTraitsManager : null;
				return RootFunction.Function.Capacity + (traits ? traits.GetIntModifier(EBuildingModifiers.Capacity) : 0);
			}
		}

		void OnEnable() => AccommodatedCitizens.ForEach(citizen => citizen.Residence = this);
	}
}
