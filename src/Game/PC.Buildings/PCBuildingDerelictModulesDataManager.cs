namespace PC.Buildings
{
	/// <summary>The derelicts' modules as game events see them: the module whose event is open.</summary>
	public class PCBuildingDerelictModulesDataManager : PCManagerWithState<PCBuildingDerelictModulesDataManagerState>
	{
	}
}
