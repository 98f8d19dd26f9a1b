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

		/// <summary>The same production for a new building of its kind: copies of its modules, the resource module making for the copy.</summary>
		public override PCBuildingFunctionAbstract CopyFor(PCBuildingInstance building)
		{
			var copy = (PCBuildingFunctionResourceProduction)base.CopyFor(building);
			if (ProductionSubmodule) copy.ProductionSubmodule = Instantiate(ProductionSubmodule);
			if (ResourceProductionModule) (copy.ResourceProductionModule = Instantiate(ResourceProductionModule)).Function = copy;
			return copy;
		}
	}
}
