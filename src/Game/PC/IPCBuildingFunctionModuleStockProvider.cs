using PC.Logistics;

namespace PC
{
	/// <summary>A building's stock that other stocks can draw a resource from.</summary>
	public interface IPCBuildingFunctionModuleStockProvider
	{
		/// <summary>What its heap holds of the resource beyond what open requests already take.</summary>
		int GetProvidableAmount(PCResource resource);

		/// <summary>Takes on a request that will carry the amount away from its heap.</summary>
		void Provide(PCLogisticRequestResource request);
	}
}
