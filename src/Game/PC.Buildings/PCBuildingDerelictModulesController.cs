using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VM;

namespace PC.Buildings
{
	/// <summary>A derelict's modules, its building and the deposit group scavenged from it; tells when a module moves on.</summary>
	public class PCBuildingDerelictModulesController : VMSerializableScriptableObject
	{
		[SerializeField] List<PCBuildingDerelictModule> Modules = new List<PCBuildingDerelictModule>();
		[SerializeField] PCBuildingInstance BuildingInstance;
		[SerializeField] PCDepositGroup Scavenging;

		public event Action<PCBuildingDerelictModulesController> EventNonSerializedAnyModuleChangedState;
		/// <summary>Raised when the player asks for the derelict to be scavenged.</summary>
		public event Action EventNonSerializedScavengeRequested;

		public List<PCBuildingDerelictModule> DerelictModules => Modules;
		public PCBuildingInstance RelatedBuildingInstance => BuildingInstance;
		/// <summary>The group its scavenging works through; null while none is set up.</summary>
		public PCDepositGroup ScavengingGroup => Scavenging;

		void OnEnable()
		{
			foreach (var module in Modules)
			{
				module.EventNonSerializedStateChanged -= OnModuleChangedState;
				module.EventNonSerializedStateChanged += OnModuleChangedState;
			}
		}

		void OnModuleChangedState(PCBuildingDerelictModule module) => EventNonSerializedAnyModuleChangedState?.Invoke(this);

		public bool IsStateReachedByAnyModule(PCBuildingDerelictModule.State state) => Modules.Any(module => module.HasReached(state));

		public bool IsStateReachedByAllModules(PCBuildingDerelictModule.State state) => Modules.All(module => module.HasReached(state));

		public bool IsAnyModuleDuringScavenging() => Modules.Any(module => module.IsDuringScavenging());

		/// <summary>A module is not scavenged yet.</summary>
		public bool CanBeScavenged() => Modules.Any(module => !module.HasReached(PCBuildingDerelictModule.State.Scavenged));

		public bool HasAnyDeconstructionLock() => Modules.Any(module => module.HasDeconstructionLock);

		/// <summary>True while a module not yet approached has people in it.</summary>
		public bool PeopleWillBeFound() => Modules.Any(module => !module.WasApproached && module.DataInstance.CitizensToFound > 0);
	}
}
