namespace PC
{
	/// <summary>A function that houses citizens.</summary>
	public interface IPCBuildingFunctionModuleShelterCitizensHolderProvider
	{
		PCBuildingFunctionModuleCitizensHolder CitizensHolderModule { get; }
	}
}
