using System;
using System.Collections.Generic;
using System.Linq;
using PC.Logistics;
using PC.TechTree;
using PC.TerrainGrid;
using PC.Tokens;
using UnityEngine;
using VM;
using Zenject;

namespace PC.Buildings
{
	/// <summary>
	/// A derelict's modules, its building and the deposit group scavenged from it: approaching it for its
	/// event, opening key locks, scavenging its loot (the resources the player leaves selected) and how far
	/// that has got; tells when any of it changes, a module moving on included.
	/// </summary>
	public class PCBuildingDerelictModulesController : VMSerializableScriptableObject
	{
		[SerializeField] List<PCBuildingDerelictModule> Modules = new List<PCBuildingDerelictModule>();
		[SerializeField] PCBuildingInstance BuildingInstance;
		[SerializeField] PCDepositGroup Scavenging;
		[SerializeField] PCLogisticRequestProvider Provider;
		[SerializeField] float ScavengeProgress;
		[SerializeField] PCLogisticRequestEvent ApproachRequest;
		[SerializeField] PCLogisticRequestScavenge ScavengeRequest;
		/// <summary>The resources the player chose not to bring back.</summary>
		[SerializeField] List<PCResource> IgnoredResources = new List<PCResource>();

		[Inject] PCLogisticManager LogisticManager;
		[Inject] PCTechTreeManager TechTreeManager;
		[Inject] PCScavengeRequestsManager ScavengeRequestsManager;
		[Inject] PCBuildingDerelictEncounterManager EncounterManager;

		public event Action<PCBuildingDerelictModulesController> EventNonSerializedAnyModuleChangedState;
		public event Action EventNonSerializedScavengeRequested;
		public event Action EventNonSerializedScavengeProgressUpdated;
		public event Action EventNonSerializedScavengeCompleted;
		public event Action EventNonSerializedApproachAvailabilityChanged;
		public event Action EventNonSerializedKeyLockChanged;

		public List<PCBuildingDerelictModule> DerelictModules => Modules;
		public PCBuildingInstance RelatedBuildingInstance => BuildingInstance;
		/// <summary>The group its scavenging works through; null while none is set up.</summary>
		public PCDepositGroup ScavengingGroup => Scavenging;
		public PCLogisticRequestProvider RequestProvider => Provider;
		/// <summary>How far the scavenging has got, 1 when done.</summary>
		public float ScavengeProgressPercent => ScavengeProgress;
		public bool ApproachingEvent => ApproachRequest;
		public bool CanCancelScavenge => ScavengeRequest && ScavengeRequest.State != ELogisticRequestState.Done;
		/// <summary>True while a seen module has a key lock and the city holds its key.</summary>
		public bool CanUseAnyKey => Modules.Any(module => module.KeyLock && module.IsStateConsideredSeen && module.HasAccessKey());

		PCTerrainGridTile Tile => BuildingInstance.GetStructureInstance().CenterTile;
		PCResourceDepositInstance Deposit => BuildingInstance.GetStructureInstance().GetResourceDepositInstance();

		void OnEnable()
		{
			foreach (var module in Modules)
			{
				module.Controller = this;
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

		#region Reachability
		public bool CheckShallowWaterReachability() => Tile.CheckShallowWaterReachability();

		/// <summary>Whether the derelict lies in the city's logistic area, which every storage shares.</summary>
		public bool CheckLogisticReachability(PCLogisticRequestReceiver receiver = null) => Tile.CheckLogisticReachability();

		public bool CheckHighRegionReachability() => Tile.CheckHighRegionReachability();

		public bool CheckUnderWaterReachability() => Tile.CheckUnderWaterReachability();

		public bool IsReachable(PCLogisticRequestReceiver receiver = null) => CheckShallowWaterReachability() && CheckLogisticReachability(receiver)
			&& CheckHighRegionReachability() && CheckUnderWaterReachability();
		#endregion

		#region Scavenging
		bool IsTechAvailable(PCBuildingDerelictModule module) => module.DataInstance.Asset.Data.RequiredTech.All(id =>
		{
			var perk = TechTreeManager.GetPerkById(id);
			return perk && !perk.IsLocked();
		});

		/// <summary>The modules a scavenge takes on: approached, open, with their tech researched.</summary>
		IEnumerable<PCBuildingDerelictModule> ScavengeableModules => Modules.Where(module => module.CurrentState == PCBuildingDerelictModule.State.Idle && !module.IsLocked && IsTechAvailable(module));

		/// <summary>What scavenging can bring back: the deposit less the loot of locked modules, people left out.</summary>
		Dictionary<PCResource, int> GetScavengeableResources()
		{
			var resources = Deposit ? new Dictionary<PCResource, int>(Deposit.ResourceDepositsCollection.ValueByResource) : new Dictionary<PCResource, int>();
			foreach (var module in Modules.Where(module => module.IsLocked && module.DataInstance.Resources))
			{
				foreach (var loot in module.DataInstance.Resources.ValueByResource)
				{
					if (resources.ContainsKey(loot.Key)) resources[loot.Key] -= loot.Value;
				}
			}
			return resources.Where(entry => entry.Value > 0 && !entry.Key.IsHumanTypeResource()).ToDictionary(entry => entry.Key, entry => entry.Value);
		}

		public bool HasAnyResourceSelectedForScavenge() => GetScavengeableResources().Keys.Any(resource => !IgnoredResources.Contains(resource));

		public void SetResourceGather(PCResource resource, bool gather)
		{
			IgnoredResources.Remove(resource);
			if (!gather) IgnoredResources.Add(resource);
		}

		public void ClearIgnoredResources() => IgnoredResources.Clear();

		/// <summary>An event waiting in a module, or an approach under way, keeps scavengers out.</summary>
		public bool IsScavengeBlockedByEventOrRequest() => Modules.Any(module => module.HasUndoneRepeatableEvent) || ApproachingEvent;

		/// <summary>
		/// Whether a scavenge can start: none runs, nothing blocks it, an open module and loot wait; with the
		/// flags false, also within the city's limit of logistic actions and reachable.
		/// </summary>
		public bool CanBeScavenged(bool ignoreActionLimit, bool ignoreReachability) =>
			!IsAnyModuleDuringScavenging() && !IsScavengeBlockedByEventOrRequest() && ScavengeableModules.Any() && GetScavengeableResources().Any()
			&& (ignoreActionLimit || LogisticManager.GetState().CanStartNewLogisticAction) && (ignoreReachability || IsReachable());

		/// <summary>Opens every seen key lock the city holds a key for.</summary>
		public void UseKeys()
		{
			foreach (var module in Modules.Where(module => module.KeyLock && module.IsStateConsideredSeen))
			{
				module.UseAccessKey();
				module.RefreshLockedStatus();
			}
			NotifyKeyLockChangedInModule();
		}

		public void NotifyKeyLockChangedInModule() => EventNonSerializedKeyLockChanged?.Invoke();

		/// <summary>Sends scavengers for the selected loot of the open modules, which then wait for them.</summary>
		public void RequestScavenge()
		{
			foreach (var module in Modules) module.RefreshLockedStatus();
			var resources = GetScavengeableResources().Where(entry => !IgnoredResources.Contains(entry.Key)).ToDictionary(entry => entry.Key, entry => entry.Value);
			if (IsAnyModuleDuringScavenging() || resources.Count == 0) return;
			ScavengeRequest = ScavengeRequestsManager.CreateScavengeRequest(Provider, resources);
			ScavengeProgress = 0;
			foreach (var module in ScavengeableModules.ToList()) module.SetState(PCBuildingDerelictModule.State.WaitingForScavenge);
			EventNonSerializedScavengeRequested?.Invoke();
		}

		/// <summary>Calls the scavengers back; the modules wait to be scavenged again.</summary>
		public void CancelScavenge()
		{
			if (!ScavengeRequest) return;
			ScavengeRequestsManager.EndRequest(ScavengeRequest);
			ScavengeRequest = null;
			ScavengeProgress = 0;
			foreach (var module in Modules.Where(module => module.IsDuringScavenging()).ToList()) module.SetState(PCBuildingDerelictModule.State.Idle);
			EventNonSerializedScavengeProgressUpdated?.Invoke();
		}

		/// <summary>
		/// The scavengers report how far they got: the modules are then in progress, and at 1 their loot is
		/// taken from the deposit into the city's stock and they are scavenged.
		/// </summary>
		public void UpdateScavengeProgress(float progress)
		{
			if (!ScavengeRequest) return;
			ScavengeProgress = progress;
			foreach (var module in Modules.Where(module => module.CurrentState == PCBuildingDerelictModule.State.WaitingForScavenge).ToList())
			{
				module.SetState(PCBuildingDerelictModule.State.InProgress);
			}
			EventNonSerializedScavengeProgressUpdated?.Invoke();
			if (progress < 1) return;
			foreach (var loot in ScavengeRequest.ResourcesToScavenge.ValueByResource.ToList())
			{
				Deposit.ResourceDepositsCollection.AddResource(loot.Key, -loot.Value);
				loot.Key.ChangeResourceValue(loot.Value);
			}
			ScavengeRequestsManager.EndRequest(ScavengeRequest);
			ScavengeRequest = null;
			foreach (var module in Modules.Where(module => module.IsDuringScavenging()).ToList()) module.SetState(PCBuildingDerelictModule.State.Scavenged);
			EventNonSerializedScavengeCompleted?.Invoke();
		}

		/// <summary>The token of each open module, with its chance in percent.</summary>
		public List<KeyValuePair<PCToken, int>> GetUnlockedTokensAndChances() => Modules.Where(module => !module.IsLocked && module.AvailableToken)
			.Select(module => new KeyValuePair<PCToken, int>(module.AvailableToken, module.DataInstance.Asset.Data.TokenChance)).ToList();
		#endregion

		#region Approach
		/// <summary>
		/// Whether someone can go and answer what waits in a seen module: no approach or scavenge runs; with
		/// the flags false, also within the limit of logistic actions and reachable.
		/// </summary>
		public bool CanApproachForEvent(bool ignoreActionLimit, bool ignoreReachability) =>
			!ApproachingEvent && !IsAnyModuleDuringScavenging() && Modules.Any(module => module.CurrentState == PCBuildingDerelictModule.State.Unapproached)
			&& (ignoreActionLimit || LogisticManager.GetState().CanStartNewLogisticAction) && (ignoreReachability || IsReachable());

		public void ApproachForEvent()
		{
			if (ApproachingEvent) return;
			ApproachRequest = ScavengeRequestsManager.CreateApproachRequest(Provider);
			foreach (var module in Modules.Where(module => module.CurrentState == PCBuildingDerelictModule.State.Unapproached).ToList())
			{
				module.SetState(PCBuildingDerelictModule.State.ApproachStarted);
				EncounterManager.AddVisitedModule(module);
			}
			EventNonSerializedApproachAvailabilityChanged?.Invoke();
		}

		/// <summary>An approach can be called off until someone sets out.</summary>
		public bool CanApproachBeCanceled() => ApproachRequest && ApproachRequest.State == ELogisticRequestState.Pending;

		public void CancelEvent()
		{
			if (!ApproachRequest) return;
			ScavengeRequestsManager.EndRequest(ApproachRequest);
			ApproachRequest = null;
			foreach (var module in Modules.Where(module => module.CurrentState == PCBuildingDerelictModule.State.ApproachStarted).ToList())
			{
				module.SetState(PCBuildingDerelictModule.State.Unapproached);
			}
			EventNonSerializedApproachAvailabilityChanged?.Invoke();
		}

		public bool TryGetApproachRequest(out PCLogisticRequest request)
		{
			request = ApproachRequest;
			return request;
		}

		/// <summary>The portrait index of the nameless person behind the first waiting repeatable event.</summary>
		public bool TryGetRepeatableEventModuleNoNameCitizenIndex(out int index)
		{
			var module = Modules.FirstOrDefault(found => found.HasUndoneRepeatableEvent && found.NoNameCitizenIndex >= 0);
			index = module ? module.NoNameCitizenIndex : -1;
			return module;
		}
		#endregion
	}
}
