using System;
using PC.Citizens;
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

		/// <summary>The same production for a new building of its kind: copies of its modules, the resource module making for the copy, with no deposits in range yet.</summary>
		public override PCBuildingFunctionAbstract CopyFor(PCBuildingInstance building, Func<PCCitizenWorkforce, PCCitizenWorkforce> ownWorkforce)
		{
			var copy = (PCBuildingFunctionResourceProduction)base.CopyFor(building, ownWorkforce);
			if (ProductionSubmodule) copy.ProductionSubmodule = ProductionSubmodule.CopyFor(ownWorkforce);
			if (ResourceProductionModule)
			{
				(copy.ResourceProductionModule = Instantiate(ResourceProductionModule)).Function = copy;
				copy.ResourceProductionModule.DepositsInRange = null;
			}
			return copy;
		}
	}
}
