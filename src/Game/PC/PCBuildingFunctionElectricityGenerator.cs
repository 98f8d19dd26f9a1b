using UnityEngine;

namespace PC
{
	/// <summary>A running function that makes electricity in production cycles.</summary>
	public class PCBuildingFunctionElectricityGenerator : PCBuildingFunctionWithWorkforces, IPCBuildingFunctionModuleProductionProvider
	{
		[SerializeField] PCBuildingFunctionModuleProductionSubmodule ProductionSubmodule;
		public PCBuildingFunctionModuleElectricityService ElectricityService;

		public PCBuildingFunctionModuleProductionSubmodule GetProductionSubmodule() => ProductionSubmodule;
	}
}
