/*
 * Exposes its production work, the handler that splits each finished cycle's experience among
 * worker tribes by head count, and its tribe filter through three provider interfaces.
 */
using UnityEngine;

namespace PC
{
	/// <summary>A running function whose work yields experience instead of resources, for the tribes it lets in.</summary>
	public class PCBuildingFunctionExperienceGathering : PCBuildingFunctionWithWorkforces, IPCBuildingFunctionModuleProductionProvider,
		IPCBuildingFunctionModuleExperienceGatheringHandlerProvider, IPCBuildingCitizenTribeFilterHandlerProvider
	{
		/// <summary>
		/// Its production submodule's Work puts no products into heaps here, because this is not a
		/// resource production; finished cycles still take materials from the supplies.
		/// </summary>
		[SerializeField] PCBuildingFunctionModuleProductionSubmodule ProductionSubmodule;
		[SerializeField] PCBuildingFunctionModuleExperienceGatheringHandler ExperienceGatheringHandler;
		[SerializeField] PCBuildingCitizenTribeFilterHandler TribeFilterHandler = new PCBuildingCitizenTribeFilterHandler();

		public PCBuildingFunctionModuleProductionSubmodule GetProductionSubmodule() => ProductionSubmodule;

		public PCBuildingFunctionModuleExperienceGatheringHandler GetExperienceGatheringHandlerModule() => ExperienceGatheringHandler;

		public PCBuildingCitizenTribeFilterHandler GetCitizenTribeFilterHandler() => TribeFilterHandler;
	}
}
