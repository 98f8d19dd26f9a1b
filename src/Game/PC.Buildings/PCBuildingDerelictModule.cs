using System;
using System.Collections.Generic;
using System.Linq;
using PC.Citizens;
using PC.Extensions;
using PC.TechTree;
using PC.Tokens;
using UnityEngine;
using VM;
using Zenject;

namespace PC.Buildings
{
	/// <summary>
	/// A module of a derelict: how far the crew got with it, who waits inside, its loot, its locks (an
	/// access key opens a key lock), and what still stops it being taken down (skills the tribes lack,
	/// perks not researched, a key resource); tells when its state changes.
	/// </summary>
	public class PCBuildingDerelictModule : VMSerializableScriptableObject
	{
		/// <summary>The stages of a module, in order.</summary>
		public enum State
		{
			/// <summary>Not seen by the player yet.</summary>
			Default,
			SeenByPlayer,
			/// <summary>Seen; someone or something inside waits to be approached.</summary>
			Unapproached,
			ApproachStarted,
			/// <summary>Approached, or nothing to approach: ready to be scavenged.</summary>
			Idle,
			WaitingForScavenge,
			InProgress,
			Scavenged
		}

		/// <summary>The module's data: its content asset, its loot and how many people are to be found in it.</summary>
		[Serializable]
		public class ModuleData
		{
			public PCBuildingDerelictModuleAsset Asset;
			public PCResourceSet Resources;
			public int CitizensToFound;
		}

		[SerializeField] State ModuleState;
		[SerializeField] ModuleData Data = new ModuleData();
		/// <summary>Closed until an access key is used on it.</summary>
		[SerializeField] bool KeyLocked;
		[SerializeField] bool Locked;
		/// <summary>Who may be met when approaching the module (a people resource).</summary>
		public PCResource PotentialApproachResource;
		public PCToken AvailableToken;
		public PCPointOfInterestInstance PointOfInterestInstance;
		/// <summary>A repeatable event of the module that is not done yet.</summary>
		public bool HasUndoneRepeatableEvent;
		/// <summary>The portrait of the nameless person behind the module's event; -1 for none.</summary>
		public int NoNameCitizenIndex = -1;
		/// <summary>The skills of its taking down that no tribe has at the level asked.</summary>
		public List<PCCitizenSkill> LockingSkills = new List<PCCitizenSkill>();
		/// <summary>The perks its taking down asks for.</summary>
		public List<PCTechTreePerk> LockingTechTreePerks = new List<PCTechTreePerk>();
		/// <summary>The key resource its taking down asks for; none when it needs no key.</summary>
		public PCResource LockingResource;

		[Inject] PCResourceManager ResourceManager;

		public event Action<PCBuildingDerelictModule> EventNonSerializedStateChanged;

		/// <summary>Set by the derelict the module belongs to.</summary>
		public PCBuildingDerelictModulesController Controller { get; internal set; }

		public ModuleData DataInstance => Data;
		public State CurrentState => ModuleState;
		public bool WasApproached => ModuleState >= State.Idle;
		public bool IsStateConsideredSeen => ModuleState >= State.SeenByPlayer;
		public bool KeyLock => KeyLocked;
		public bool IsLocked => Locked;
		public PCStructureInstance RelatedStructureInstance => Controller && Controller.RelatedBuildingInstance ? Controller.RelatedBuildingInstance.GetStructureInstance() : null;

		public bool HasDeconstructionSkillLock => LockingSkills.Any();
		public bool HasDeconstructionTechLock => LockingTechTreePerks.Any(perk => perk && perk.IsLocked());
		public bool DeconstructionKeyLock => LockingResource;
		/// <summary>The city holds the key resource.</summary>
		public bool DeconstructionKeyReady => LockingResource && LockingResource.GetResourceValue() > 0;
		public bool HasDeconstructionLock => HasDeconstructionSkillLock || HasDeconstructionTechLock || (DeconstructionKeyLock && !DeconstructionKeyReady);

		/// <summary>The access key that opens the module's key lock; null for a module without one.</summary>
		PCResource AccessKey => Data.Asset.Data.RequiredKey.IsNullOrEmpty() ? null : ResourceManager.GetResource(Data.Asset.Data.RequiredKey);

		public bool HasReached(State state) => ModuleState >= state;

		public bool IsDuringScavenging() => ModuleState == State.WaitingForScavenge || ModuleState == State.InProgress;

		/// <summary>The module moves on to the stage.</summary>
		public void SetState(State state)
		{
			if (ModuleState == state) return;
			ModuleState = state;
			EventNonSerializedStateChanged?.Invoke(this);
		}

		/// <summary>True while the city holds a key for the module's key lock.</summary>
		public bool HasAccessKey() => AccessKey && AccessKey.GetResourceValue() >= 1;

		/// <summary>Spends one key on the key lock; nothing happens without a lock or a key.</summary>
		public void UseAccessKey()
		{
			if (!KeyLocked || !HasAccessKey()) return;
			AccessKey.SetResourceValue(AccessKey.GetResourceValue() - 1);
			KeyLocked = false;
		}

		/// <summary>The module counts as locked while its key lock is closed.</summary>
		public void RefreshLockedStatus()
		{
			Locked = KeyLocked;
			EventNonSerializedStateChanged?.Invoke(this);
		}

		public string GetDescriptionKey() => Data.Asset.Data.DescriptionKey;

		public string GetDescription() => GetDescriptionKey().GetTranslationFromId();
	}
}
