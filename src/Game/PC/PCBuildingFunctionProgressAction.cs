namespace PC
{
	/// <summary>A function that works one long action through (a repair, a study), in its handler's production.</summary>
	public class PCBuildingFunctionProgressAction : PCBuildingFunctionWithWorkforces, IPCBuildingFunctionModuleProductionProvider
	{
		public PCBuildingFunctionModuleProgressActionHandler ProgressActionHandler;

		public PCBuildingFunctionModuleProductionSubmodule GetProductionSubmodule() => ProgressActionHandler.GetProductionSubmodule();
	}
}
