using System;
using System.Collections.Generic;
using System.Linq;
using PC.Citizens;
using PC.TechTree;
using UnityEngine;
using VM;

namespace PC.Buildings
{
	/// <summary>
	/// A module of a derelict: how far the crew got with it, who waits inside, and what still stops it
	/// being taken down (skills the tribes lack, perks not researched, a key resource).
	/// </summary>
	public class PCBuildingDerelictModule : VMSerializableScriptableObject
	{
		/// <summary>The stages of a module, in order.</summary>
		public enum State
		{
			Default,
			Locked,
			SeenByPlayer,
			ApproachStarted,
			Approached,
			Scavenging,
			Scavenged
		}

		/// <summary>The module's data: its content asset and how many people are to be found in it.</summary>
		[Serializable]
		public class ModuleData
		{
			public PCBuildingDerelictModuleAsset Asset;
			public int CitizensToFound;
		}

		[SerializeField] State ModuleState;
		[SerializeField] ModuleData Data = new ModuleData();
		/// <summary>A repeatable event of the module that is not done yet.</summary>
		public bool HasUndoneRepeatableEvent;
		/// <summary>The skills of its taking down that no tribe has at the level asked.</summary>
		public List<PCCitizenSkill> LockingSkills = new List<PCCitizenSkill>();
		/// <summary>The perks its taking down asks for.</summary>
		public List<PCTechTreePerk> LockingTechTreePerks = new List<PCTechTreePerk>();
		/// <summary>The key resource its taking down asks for; none when it needs no key.</summary>
		public PCResource LockingResource;
		/// <summary>The derelict's structure on the map.</summary>
		public PCStructureInstance RelatedStructureInstance;

		public event Action<PCBuildingDerelictModule> EventNonSerializedStateChanged;

		public ModuleData DataInstance => Data;
		public State CurrentState => ModuleState;
		public bool WasApproached => ModuleState >= State.Approached;

		public bool HasDeconstructionSkillLock => LockingSkills.Any();
		public bool HasDeconstructionTechLock => LockingTechTreePerks.Any(perk => perk && perk.IsLocked());
		public bool DeconstructionKeyLock => LockingResource;
		/// <summary>The city holds the key resource.</summary>
		public bool DeconstructionKeyReady => LockingResource && LockingResource.GetResourceValue() > 0;
		public bool HasDeconstructionLock => HasDeconstructionSkillLock || HasDeconstructionTechLock || (DeconstructionKeyLock && !DeconstructionKeyReady);

		public bool HasReached(State state) => ModuleState >= state;

		public bool IsDuringScavenging() => ModuleState == State.Scavenging;

		/// <summary>The module moves on to the stage.</summary>
		public void SetState(State state)
		{
			if (ModuleState == state) return;
			ModuleState = state;
			EventNonSerializedStateChanged?.Invoke(this);
		}
	}
}
