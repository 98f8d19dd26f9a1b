using UnityEngine;

namespace PC
{
	/// <summary>A shelter: the citizens living there.</summary>
	public class PCBuildingFunctionShelter : PCBuildingFunctionAbstract, IPCBuildingFunctionModuleShelterCitizensHolderProvider
	{
		[SerializeField] PCBuildingFunctionModuleCitizensHolder CitizensHolder;

		public PCBuildingFunctionModuleCitizensHolder CitizensHolderModule => CitizensHolder;
	}
}
