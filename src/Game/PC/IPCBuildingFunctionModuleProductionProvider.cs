namespace PC
{
	/// <summary>A running function that produces through a production submodule.</summary>
	public interface IPCBuildingFunctionModuleProductionProvider
	{
		PCBuildingFunctionModuleProductionSubmodule GetProductionSubmodule();
	}
}
