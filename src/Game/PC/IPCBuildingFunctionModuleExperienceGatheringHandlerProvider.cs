namespace PC
{
	/// <summary>A function whose work gives its workers' tribes experience.</summary>
	public interface IPCBuildingFunctionModuleExperienceGatheringHandlerProvider
	{
		PCBuildingFunctionModuleExperienceGatheringHandler GetExperienceGatheringHandlerModule();
	}
}
