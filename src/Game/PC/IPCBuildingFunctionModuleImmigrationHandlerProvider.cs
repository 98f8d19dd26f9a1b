namespace PC
{
	/// <summary>A function that calls new citizens in.</summary>
	public interface IPCBuildingFunctionModuleImmigrationHandlerProvider
	{
		PCBuildingFunctionModuleImmigrationHandler GetImmigrationHandlerModule();
	}
}
