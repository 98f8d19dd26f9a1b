using System;
using System.Collections.Generic;

namespace PC.Buildings
{
	/// <summary>The derelict modules the city has visited, as the journal lists them; tells when the list changes.</summary>
	public class PCBuildingDerelictEncounterManager : PCManagerWithState<PCBuildingDerelictEncounterManagerState>
	{
		public event Action EventNonSerializedVisitedModulesChanged;

		public List<PCBuildingDerelictModule> VisitedDerelicModules() => State.VisitedModules;

		public void AddVisitedModule(PCBuildingDerelictModule module)
		{
			if (State.VisitedModules.Contains(module)) return;
			State.VisitedModules.Add(module);
			EventNonSerializedVisitedModulesChanged?.Invoke();
		}

		/// <summary>Takes the module off the visited list.</summary>
		public void RemoveDerelict(PCBuildingDerelictModule module)
		{
			if (State.VisitedModules.Remove(module)) EventNonSerializedVisitedModulesChanged?.Invoke();
		}
	}
}
