using System.Collections.Generic;
using System.Linq;
using PC.Citizens;
using PC.Logistics;
using PC.TechTree;
using PC.ViewModels;
using UnityEngine;
using Zenject;

namespace PC
{
	/// <summary>
	/// The city's buildings, and what their productions make and use each day; the build menu; the
	/// building the player chose to place. It runs the closures' timers, the building and taking-down work, the production cycles and the piers'
	/// ferries, one game tick a frame.
	/// </summary>
	public class PCBuildingManager : PCManagerWithState<PCBuildingManagerState>
	{
		[SerializeField] PCBuildingAsset ScavengerCampAsset;

		/// <summary>The scavenger camp's asset, whose id names the camp building.</summary>
		public PCBuildingAsset ScavengerCamp => ScavengerCampAsset;

		/// <summary>A game tick lasts one frame.</summary>
		internal const float TickSeconds = 0.1f;

		PCCoroutineManager CoroutineManager;
		[Inject] PCClusterManager ClusterManager;
		[Inject] VMGenericFactory GenericFactory;
		[Inject] IResourceRequestManager ResourceRequestManager;

		/// <summary>The kind of building the player is placing; none outside construction mode.</summary>
		public PCBuilding ChosenBuildingToBuild { get; set; }

		/// <summary>The build menu's categories.</summary>
		public List<PCBuldingsCategoryModel> BuildingCategories => State.BuildingCategories;

		/// <summary>The kind of building whose distance line to the storages shows; none when hidden.</summary>
		public PCBuilding DistanceLineBuilding { get; private set; }

		[Inject]
		void Initialize(PCCoroutineManager coroutineManager)
		{
			CoroutineManager = coroutineManager;
			CoroutineManager.DelayedCall(TickSeconds, Tick);
		}

		/// <summary>Lists each building standing with its kind; leaving construction mode drops the chosen building.</summary>
		void OnEnable()
		{
			foreach (var instance in State.BuildingInstances.Where(instance => instance && instance.Building && !instance.Building.BuildingInstances.Contains(instance)))
			{
				instance.Building.BuildingInstances.Add(instance);
			}
			State.EventConstructionModeOff -= OnConstructionModeOff;
			State.EventConstructionModeOff += OnConstructionModeOff;
			foreach (var category in State.BuildingCategories) BindBuildMenu(category);
			foreach (var site in State.Constructions) ListenToConstruction(site);
		}

		/// <summary>
		/// An entry unlocks, level by level, when a perk unlocks its building (and its category with it);
		/// the category follows its entries' new markers.
		/// </summary>
		static void BindBuildMenu(PCBuldingsCategoryModel category)
		{
			category.BindToUnlockBuildings();
			foreach (var item in category.BuildingsInCategory)
			{
				if (item.StructureInstanceLvl1 is IPerkLock level1)
				{
					level1.EventPerkLockUnlocked += item.Unlock;
					level1.EventPerkLockUnlocked += category.Unlock;
				}
				if (item.StructureInstanceLvl2 is IPerkLock level2) level2.EventPerkLockUnlocked += item.UnlockLvl2;
				if (item.StructureInstanceLvl3 is IPerkLock level3) level3.EventPerkLockUnlocked += item.UnlockLvl3;
			}
		}

		void OnConstructionModeOff() => ChosenBuildingToBuild = null;

		[Inject] PCDefaults Defaults;
		[Inject] PCCitizenScheduleManager ScheduleManager;
		[Inject] PCTimeManager TimeManager;
		/// <summary>The game ticks run: the productions work once a production tick of them, in the day's work phase (and an emergency shift).</summary>
		int Ticks;

		void Tick()
		{
			foreach (var instance in State.BuildingInstances.ToList()) instance.TickClosure();
			foreach (var content in State.Constructions.ToList())
			{
				switch (content)
				{
					case PCConstructionProductionCycleCommand construction: construction.Work(); break;
					case PCDeconstructionProductionCycleCommand deconstruction: deconstruction.Work(); break;
				}
			}
			if (++Ticks % Defaults.BaseTicksPerProductionTick == 0) WorkProductions();
			foreach (var pier in State.CreatedStructures.Piers) pier.Tick();
			CoroutineManager.DelayedCall(TickSeconds, Tick);
		}

		/// <summary>A production tick: the running productions work, in the work phase, or in an emergency shift's share of the rest phase.</summary>
		void WorkProductions()
		{
			var phases = Defaults.Data.Phases;
			bool workTime = ScheduleManager.Phase == phases.FirstOrDefault().Item1;
			// An emergency shift works on into the rest phase, for that share of its ticks.
			bool shiftTime = phases.Count > 2 && ScheduleManager.Phase == phases[2].Item1
				&& TimeManager.CurrentTick % Defaults.Data.BaseTicksPerCycle - phases[0].Item2 - phases[1].Item2 < (int)(phases[2].Item2 * Defaults.Data.EmergencyShiftTicks);
			foreach (var production in State.BuildingInstances.Select(instance => instance.ActiveFunction).OfType<IPCBuildingFunctionModuleProductionProvider>())
			{
				production.GetProductionSubmodule()?.Work(production, workTime, shiftTime);
			}
		}

		/// <summary>A building comes to stand: it joins the lists of its kind, its district and (a warehouse) the storages, and the state tells.</summary>
		public void AddBuildingInstance(PCBuildingInstance instance)
		{
			State.BuildingInstances.Add(instance);
			instance.Building.BuildingInstances.Add(instance);
			if (instance.ClusterInfo.Cluster) instance.ClusterInfo.Cluster.ClusterBuildingManager.BuildingInstances.Add(instance);
			if (instance.Building.IsWarehouse())
			{
				State.CreatedStructures.StorageBuildingInstances.Add(instance);
				State.CreatedStructures.InvokeStorageInstancesCountChanged();
			}
			State.InvokeBuildingInstanceCreated(instance);
		}

		/// <summary>A building is gone: it leaves those lists, and the state tells.</summary>
		public void DisposeBuildingInstance(PCBuildingInstance instance)
		{
			if (!State.BuildingInstances.Remove(instance)) return;
			instance.Building.BuildingInstances.Remove(instance);
			if (instance.ClusterInfo.Cluster) instance.ClusterInfo.Cluster.ClusterBuildingManager.BuildingInstances.Remove(instance);
			if (State.CreatedStructures.StorageBuildingInstances.Remove(instance)) State.CreatedStructures.InvokeStorageInstancesCountChanged();
			State.InvokeBuildingInstanceDisposed(instance);
		}

		/// <summary>A site joins the work under way: it is worked each tick, the storages list it, and its end is heard.</summary>
		public void AddConstruction(PCStructureContent site)
		{
			State.Constructions.Add(site);
			((PCResourceRequestManager)ResourceRequestManager).AddConstruction(site);
			ListenToConstruction(site);
		}

		void ListenToConstruction(PCStructureContent site)
		{
			if (!(site is IConstructionProductionCycleProvider provider)) return;
			provider.EventConstructionFinished -= OnConstructionFinished;
			provider.EventConstructionFinished += OnConstructionFinished;
		}

		/// <summary>
		/// A site is done and leaves the work under way and the storages' lists: a construction's structure
		/// holds its new building, which comes to stand in the district of its tile with a priority of its own,
		/// running its kind's functions; a deconstruction takes the building standing there away and leaves its
		/// structure empty. An upgrade's building becomes the upgrade by itself.
		/// </summary>
		void OnConstructionFinished(IPCConstructionRequestsProvider finished)
		{
			var site = (PCStructureContent)finished;
			var structure = site.GetStructureInstance();
			State.Constructions.Remove(site);
			((PCResourceRequestManager)ResourceRequestManager).RemoveConstruction(site);
			if (site is PCDeconstructionCommand)
			{
				DisposeBuildingInstance(State.BuildingInstances.FirstOrDefault(instance => instance.GetStructureInstance() == structure));
				structure.SetStructureContent(null);
			}
			else if (site is PCConstructionProductionCycleCommand construction && !construction.IsUpgradeCommand)
			{
				var instance = GenericFactory.Create<PCBuildingInstance>();
				instance.Building = construction.GetConstructionArchetype as PCBuilding;
				instance.ClusterInfo.Cluster = ClusterManager.GetClusterWithTileInRange(structure.CenterTile);
				instance.LogisticPriority = GenericFactory.Create<PCLogisticPriority>();
				GiveFunctions(instance);
				structure.SetStructureContent(instance);
				AddBuildingInstance(instance);
			}
		}

		/// <summary>
		/// A new building runs each of its kind's functions as a standing building runs it: a copy with its
		/// modules, worked by empty workforces of its own (one for functions that share one); the first runs.
		/// </summary>
		void GiveFunctions(PCBuildingInstance instance)
		{
			var workforces = new Dictionary<PCCitizenWorkforce, PCCitizenWorkforce>();
			PCCitizenWorkforce OwnWorkforce(PCCitizenWorkforce workforce) => workforces.TryGetValue(workforce, out var own) ? own : workforces[workforce] = workforce.CopyEmptyFor(instance);
			foreach (var function in instance.Building.Functions)
			{
				var standing = State.BuildingInstances.SelectMany(other => other.Functions.Append(other.ActiveFunction)).FirstOrDefault(other => other && other.Function == function);
				if (standing) instance.Functions.Add(standing.CopyFor(instance, OwnWorkforce));
			}
			instance.ActiveFunction = instance.Functions.FirstOrDefault();
		}

		public void ChooseBuildingToVisualizeDistanceLine(PCBuilding building) => DistanceLineBuilding = building;

		public bool TryGetBuilding(string id, out PCBuilding building)
		{
			building = State.Buildings.FirstOrDefault(found => found.GetId() == id);
			return building;
		}

		IEnumerable<PCBuildingFunctionResourceProduction> Productions =>
			State.BuildingInstances.Select(instance => instance.ActiveFunction).OfType<PCBuildingFunctionResourceProduction>();

		public bool IsResourceProduced(PCResource resource) =>
			Productions.Any(production => production.GetResourceProductionModule().GetPotentialProducts.ValueByResource.ContainsKey(resource));

		/// <summary>What every production makes of the resource a day: per cycle times cycles a day.</summary>
		public float GetDailyResourceProduction(string resourceId) =>
			Productions.Sum(production => production.GetResourceProductionModule().GetPotentialProductsAmount(resourceId) * production.GetResourceProductionModule().GetCyclesPerDay());

		public bool IsDemandingResource(PCResource resource) =>
			Productions.Any(production => production.GetProductionSubmodule().GetMaterials.ValueByResource.ContainsKey(resource));

		/// <summary>What every production uses of the resource a day: materials per cycle times cycles a day.</summary>
		public float GetDailyProductionDemandForResource(string resourceId) =>
			Productions.Sum(production => production.GetProductionSubmodule().GetMaterials.ValueByResource
				.Where(material => material.Key.GetId() == resourceId).Sum(material => material.Value) * production.GetResourceProductionModule().GetCyclesPerDay());
	}
}
