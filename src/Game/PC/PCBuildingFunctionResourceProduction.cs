using UnityEngine;

namespace PC
{
	/// <summary>A running function that turns materials into resources.</summary>
	public class PCBuildingFunctionResourceProduction : PCBuildingFunctionWithWorkforces, IPCBuildingFunctionModuleProductionProvider, IPCBuildingFunctionModuleResourceProductionProvider
	{
		[SerializeField] PCBuildingFunctionModuleProductionSubmodule ProductionSubmodule;
		[SerializeField] PCBuildingFunctionModuleResourceProduction ResourceProductionModule;

		public PCBuildingFunctionModuleProductionSubmodule GetProductionSubmodule() => ProductionSubmodule;

		public PCBuildingFunctionModuleResourceProduction GetResourceProductionModule() => ResourceProductionModule;

		void OnEnable()
		{
			if (ResourceProductionModule) ResourceProductionModule.Function = this;
		}
	}
}
