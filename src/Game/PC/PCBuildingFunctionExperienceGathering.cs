using UnityEngine;

namespace PC
{
	/// <summary>A running function whose work yields experience instead of resources.</summary>
	public class PCBuildingFunctionExperienceGathering : PCBuildingFunctionWithWorkforces, IPCBuildingFunctionModuleProductionProvider
	{
		[SerializeField] PCBuildingFunctionModuleProductionSubmodule ProductionSubmodule;

		public PCBuildingFunctionModuleProductionSubmodule GetProductionSubmodule() => ProductionSubmodule;
	}
}
