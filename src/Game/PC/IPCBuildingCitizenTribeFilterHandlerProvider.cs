namespace PC
{
	/// <summary>A function that lets in only the citizens of some tribes.</summary>
	public interface IPCBuildingCitizenTribeFilterHandlerProvider
	{
		PCBuildingCitizenTribeFilterHandler GetCitizenTribeFilterHandler();
	}
}
