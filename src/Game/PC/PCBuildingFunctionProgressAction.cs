using System;
using PC.Citizens;

namespace PC
{
	/// <summary>A function that works one long action through (a repair, a study), in its handler's production.</summary>
	public class PCBuildingFunctionProgressAction : PCBuildingFunctionWithWorkforces, IPCBuildingFunctionModuleProductionProvider
	{
		public PCBuildingFunctionModuleProgressActionHandler ProgressActionHandler;

		public PCBuildingFunctionModuleProductionSubmodule GetProductionSubmodule() => ProgressActionHandler.GetProductionSubmodule();

		public override PCBuildingFunctionAbstract CopyFor(PCBuildingInstance building, Func<PCCitizenWorkforce, PCCitizenWorkforce> ownWorkforce)
		{
			var copy = (PCBuildingFunctionProgressAction)base.CopyFor(building, ownWorkforce);
			if (ProgressActionHandler) copy.ProgressActionHandler = ProgressActionHandler.CopyFor(ownWorkforce);
			return copy;
		}
	}
}
