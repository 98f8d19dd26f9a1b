using System;
using System.Collections.Generic;
using System.Linq;
using PC.Buildings;
using PC.Citizens;
using PC.Citizens.Needs;
using PC.Logistics;
using PC.TerrainGrid;
using PC.Traits;
using UnityEngine;
using Zenject;

namespace PC
{
	/// <summary>
	/// A building standing in the city: its kind, its functions and the one it runs now, its district,
	/// the priority of its jobs, whether it is closed, and what taking it down gives back.
	/// </summary>
	public class PCBuildingInstance : PCStructureContent, IPCLogisticPriorityProvider
	{
		public PCBuilding Building;
		public PCBuildingFunctionAbstract ActiveFunction;
		public List<PCBuildingFunctionAbstract> Functions = new List<PCBuildingFunctionAbstract>();
		public PCBuildingDerelictModulesController DerelictModulesController;
		public PCClusterInfo ClusterInfo = new PCClusterInfo();
		[field: SerializeField] public PCLogisticPriority LogisticPriority { get; set; }
		[SerializeField] PCBuildingClosureData Closure;
		[SerializeField] PCResourceSet DemountProducts;
		[SerializeField] PCStructureContentUsageSlots UsageSlots;
		[SerializeField] PCCitizenFulfillmentInstance LeisureFulfillment;

		[Inject] PCBuildingManager BuildingManager;

		public event Action EventNonSerializedClosureDataCreated;
		public event Action EventNonSerializedClosureDataRemoved;
		/// <summary>Raised when a trait starts or stops forbidding taking the building down.</summary>
		public event Action EventNonSerializedDeconstructableChanged;

		public PCStructureInstance ProvideStructureInstance => GetStructureInstance();
		public PCBuilding ProvideBuilding => Building;
		/// <summary>Where carriers find the building: its structure's point.</summary>
		public PCLogisticPoint LogisticPoint => GetStructureInstance() ? GetStructureInstance().LogisticPoint : null;
		/// <summary>Work is building on its structure: an upgrade is under way.</summary>
		public bool IsDuringConstruction => GetStructureInstance() && GetStructureInstance().GetStructureContent() is PCConstructionCommand;
		public PCBuildingClosureData ClosureData => Closure;
		/// <summary>What taking the building down gives back.</summary>
		public PCResourceSet DeconstructionProducts => DemountProducts;
		/// <summary>The traits on the building: those on its kind.</summary>
		public PCTraitsBuildingEffectHandler BuildingInstanceTraitsManager => Building.BuildingTraitsManager;

		/// <summary>The player can act on it: it stands where the player has seen it and is not being moved.</summary>
		public bool IsStructureInteractable => GetStructureInstance() && GetStructureInstance().Visibility == PCTerrainGridTileVisibilityController.Visibility.Seen
			&& !GetStructureInstance().MovingBuildingInstance;

		/// <summary>Its functions run in it.</summary>
		void OnEnable()
		{
			foreach (var function in Functions.Append(ActiveFunction).Where(function => function)) function.BuildingInstance = this;
		}

		public string GetNameKey() => Building.GetNameKey();

		/// <summary>The first level its kind upgrades to.</summary>
		public PCBuilding GetUpgradeBuilding() => Building.GetUpgradeBuilding();
		public string GetDescription() => Building.GetDescription();
		public string GetDescriptionKey() => Building.GetDescriptionKey();

		/// <summary>The first workforce of the function it runs; null for a function without workers.</summary>
		public PCCitizenWorkforce GetPrimaryWorkforce() => ActiveFunction is PCBuildingFunctionWithWorkforces function ? function.Workforces.FirstOrDefault() : null;

		/// <summary>The running function of that type, else another of its functions of that type.</summary>
		public T GetFunctionInstanceByType<T>() where T : class => ActiveFunction as T ?? Functions.OfType<T>().FirstOrDefault();

		/// <summary>The workforces of the function it runs; null for a function without workers.</summary>
		public IReadOnlyList<PCCitizenWorkforce> GetWorkforces() => (ActiveFunction as PCBuildingFunctionWithWorkforces)?.Workforces;

		/// <summary>Its structure is being taken down.</summary>
		public bool IsDuringDeconstruction() => GetStructureInstance() && GetStructureInstance().GetStructureContent() is PCDeconstructionCommand command && command.GetInstanceToDeconstruct() == this;

		public PCStructureContentUsageSlots GetUsageSlots() => UsageSlots;

		/// <summary>The building switches to running another of its functions.</summary>
		public void ActivateFunction(PCBuildingFunctionAbstract function)
		{
			if (Functions.Contains(function)) ActiveFunction = function;
		}

		public PCCitizenFulfillmentInstance GetBuildingLeisureFulfillment() => LeisureFulfillment;

		public bool IsNeededServiceProviderBuilding() => ActiveFunction && ActiveFunction.Function.Type == PCDataBuildingsModesTuple.EFunctionType.SERVICE;

		public bool IsHealthCareBuilding() => ActiveFunction && ActiveFunction.Function.Type == PCDataBuildingsModesTuple.EFunctionType.HealthCare;

		public bool IsWarehouseOrEncampmentBuilding() => Building.IsWarehouse() || ActiveFunction is PCBuildingFunctionEncampment;

		/// <summary>
		/// Its kind can be taken down and, unless traits are ignored, no trait on it forbids it; with
		/// checkInteractable the player must also be able to act on it.
		/// </summary>
		public bool IsDeconstructable(bool ignoreTraits = false, bool checkInteractable = false)
		{
			if (!Building.Data.Deconstructable) return false;
			if (checkInteractable && !IsStructureInteractable) return false;
			return ignoreTraits || !BuildingInstanceTraitsManager || !BuildingInstanceTraitsManager.InfluencedByTraits(true)
				.Any(trait => trait.FunctionalType == PCDataTraitsTuple.EFunctionalType.ToggleDeconstruction);
		}

		/// <summary>A storage of its district has it within the storage's range.</summary>
		public bool IsInRangeOfAnyStorageBuilding()
		{
			var cluster = ClusterInfo.Cluster;
			var tile = GetStructureInstance() ? GetStructureInstance().CenterTile : null;
			if (!cluster || !tile) return false;
			return cluster.ClusterBuildingManager.BuildingInstances.Any(storage => storage && storage.Building.IsWarehouse()
				&& storage.GetStructureInstance() && storage.GetStructureInstance().CenterTile
				&& Distance(storage.GetStructureInstance().CenterTile, tile) <= storage.Building.GetRange(cluster).ActiveRange);
		}

		/// <summary>An upgrade can start while a next level is unlocked and nothing else is under way on its structure.</summary>
		public bool CanStartUpgrade() => Building.GetUnlockedNextLevelBuildings().Any() && GetStructureInstance() && GetStructureInstance().GetStructureContent() == this;

		/// <summary>The tiles the upgrade covers, centred on its tile, are on the map and hold nothing else.</summary>
		public bool CheckUpgradeAreaCohesion(PCBuilding upgrade)
		{
			var centre = GetStructureInstance() ? GetStructureInstance().CenterTile : null;
			if (!upgrade || !centre || !PCTerrainGridController.Instance) return false;
			for (int x = 0; x < upgrade.GetWidth(); x++)
			{
				for (int y = 0; y < upgrade.GetLength(); y++)
				{
					var tile = PCTerrainGridController.Instance.UnsafeGetTile(new Vector2Int(centre.GlobalIndex_X - upgrade.GetWidth() / 2 + x, centre.GlobalIndex_Y - upgrade.GetLength() / 2 + y));
					if (!tile || (tile.TryGetStructure(out var other) && other != GetStructureInstance())) return false;
				}
			}
			return true;
		}

		/// <summary>
		/// The upgrade is built on its structure by the building's workers, paid with the difference of
		/// materials, among the building manager's sites; once built, the building becomes the upgrade and
		/// stands there again.
		/// </summary>
		public void Upgrade(PCBuilding upgrade)
		{
			var command = CreateInstance<PCConstructionProductionCycleCommand>();
			command.SetUp(upgrade, Building.GetResourcesNeedForUpgrade(upgrade), GetStructureInstance(), true);
			if (GetPrimaryWorkforce()) command.GetWorkforces().Add(GetPrimaryWorkforce());
			command.EventConstructionFinished += _ =>
			{
				UpgradeImmediate(upgrade);
				GetStructureInstance().SetStructureContent(this);
			};
			GetStructureInstance().SetStructureContent(command);
			BuildingManager.AddConstruction(command);
		}

		/// <summary>The building becomes the upgrade at once.</summary>
		public void UpgradeImmediate(PCBuilding upgrade)
		{
			Building.BuildingInstances.Remove(this);
			Building = upgrade;
			upgrade.BuildingInstances.Add(this);
		}

		/// <summary>The building closes, for good or until the closure's timer runs out.</summary>
		public void Close(PCBuildingClosureData closure)
		{
			Closure = closure;
			EventNonSerializedClosureDataCreated?.Invoke();
		}

		/// <summary>One game tick: a timed closure counts down and ends.</summary>
		public void TickClosure()
		{
			if (!Closure || Closure.IsInfinitelyClosed || !Closure.Timer) return;
			Closure.Timer.Tick();
			if (!Closure.Timer.IsFinished) return;
			Closure = null;
			EventNonSerializedClosureDataRemoved?.Invoke();
		}

		static int Distance(PCTerrainGridTile a, PCTerrainGridTile b) => Math.Max(Math.Abs(a.GlobalIndex_X - b.GlobalIndex_X), Math.Abs(a.GlobalIndex_Y - b.GlobalIndex_Y));
	}
}
