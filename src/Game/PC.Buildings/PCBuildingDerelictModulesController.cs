using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VM;

namespace PC.Buildings
{
	/// <summary>A derelict's modules, its building and the deposit group scavenged from it.</summary>
	public class PCBuildingDerelictModulesController : VMSerializableScriptableObject
	{
		[SerializeField] List<PCBuildingDerelictModule> Modules = new List<PCBuildingDerelictModule>();
		[SerializeField] PCBuildingInstance BuildingInstance;
		[SerializeField] PCDepositGroup Scavenging;

		public List<PCBuildingDerelictModule> DerelictModules => Modules;
		public PCBuildingInstance RelatedBuildingInstance => BuildingInstance;
		/// <summary>The group its scavenging works through; null while none is set up.</summary>
		public PCDepositGroup ScavengingGroup => Scavenging;

		public bool IsStateReachedByAnyModule(PCBuildingDerelictModule.State state) => Modules.Any(module => module.HasReached(state));

		public bool IsAnyModuleDuringScavenging() => Modules.Any(module => module.IsDuringScavenging());

		/// <summary>True while a module not yet approached has people in it.</summary>
		public bool PeopleWillBeFound() => Modules.Any(module => !module.WasApproached && module.DataInstance.CitizensToFound > 0);
	}
}
