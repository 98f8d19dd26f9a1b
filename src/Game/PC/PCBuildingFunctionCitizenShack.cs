namespace PC
{
	/// <summary>A shack citizens put up for themselves: the citizens living there.</summary>
	public class PCBuildingFunctionCitizenShack : PCBuildingFunctionAbstract
	{
		public PCBuildingFunctionModuleCitizensHolder CitizensHolderModule;
	}
}
