using System;

namespace PC.Buildings
{
	/// <summary>The derelict modules data manager's state: the module whose event is open, none while no module's is.</summary>
	[Serializable]
	public class PCBuildingDerelictModulesDataManagerState
	{
		public PCBuildingDerelictModule CurrentModuleEventOwner;
	}
}
