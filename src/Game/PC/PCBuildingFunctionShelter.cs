using System;
using PC.Citizens;
using UnityEngine;

namespace PC
{
	/// <summary>A shelter: the citizens living there.</summary>
	public class PCBuildingFunctionShelter : PCBuildingFunctionAbstract, IPCBuildingFunctionModuleShelterCitizensHolderProvider
	{
		[SerializeField] PCBuildingFunctionModuleCitizensHolder CitizensHolder;

		public PCBuildingFunctionModuleCitizensHolder CitizensHolderModule => CitizensHolder;

		void OnEnable()
		{
			if (CitizensHolder) CitizensHolder.RootFunction = this;
		}

		/// <summary>The same shelter for a new building: its places, no one living there yet.</summary>
		public override PCBuildingFunctionAbstract CopyFor(PCBuildingInstance building, Func<PCCitizenWorkforce, PCCitizenWorkforce> ownWorkforce)
		{
			var copy = (PCBuildingFunctionShelter)base.CopyFor(building, ownWorkforce);
			if (CitizensHolder) (copy.CitizensHolder = CitizensHolder.CopyEmpty()).RootFunction = copy;
			return copy;
		}
	}
}
