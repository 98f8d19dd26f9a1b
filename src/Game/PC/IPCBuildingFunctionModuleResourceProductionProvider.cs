namespace PC
{
	/// <summary>A running function that produces resources through a resource production module.</summary>
	public interface IPCBuildingFunctionModuleResourceProductionProvider
	{
		PCBuildingFunctionModuleResourceProduction GetResourceProductionModule();
	}
}
