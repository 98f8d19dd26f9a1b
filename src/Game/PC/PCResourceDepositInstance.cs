using System;
using System.Collections.Generic;
using System.Linq;
using PC.Buildings;
using PC.TerrainGrid;
using UnityEngine;
using VM;

namespace PC
{
	/// <summary>
	/// A deposit on the map: what it holds now and, for a renewable one, its refilling; whether the city's
	/// people can reach it. Tells when its content changes and when it runs empty or fills again; a
	/// deposit that does not refill is removed once empty.
	/// </summary>
	public class PCResourceDepositInstance : VMSerializableScriptableObject
	{
		[SerializeField] PCResourceDeposit Deposit;
		[SerializeField] PCResourceSet Collection;
		[SerializeField] PCResourceDepositInstanceReplenishController Replenish;
		[SerializeField] PCDepositGroup DepositGroup;
		[SerializeField] PCStructureInstance StructureInstance;

		bool WasEmpty;

		public event Action<PCResourceDepositInstance> EventNonSerializedDepositResourceValueChanged;
		public event Action<PCResourceDepositInstance> EventNonSerializedHeapEmptyStateChanged;
		public event Action<PCResource, int> EventResourceValueChanged;
		public event Action<PCResourceDepositInstance> EventDepositEmpty;
		public event Action<PCResourceDepositInstance> EventNonSerializedDepositRemoved;

		public PCResourceDeposit ResourceDeposit => Deposit;
		public PCResourceSet ResourceDepositsCollection => Collection;
		public PCResourceDepositInstanceReplenishController ReplenishController => Replenish;
		public bool IsReplenishable => Replenish;

		/// <summary>The group the deposit is worked in; null when it is in none.</summary>
		public IDepositGroup GetRelatedDepositGroup() => DepositGroup ? DepositGroup : null;

		public PCStructureInstance GetStructureInstance() => StructureInstance;

		/// <summary>The building standing on the deposit (a resource pile); none on open ground.</summary>
		public PCBuildingInstance GetBuildingInstance() => StructureInstance ? StructureInstance.BuildingInstance : null;

		/// <summary>A new group can be set up on the deposit while it is in none.</summary>
		public bool CanCreateNewDepositGroup() => !DepositGroup;

		public bool IsEmpty() => Collection.ValueByResource.Values.All(amount => amount <= 0);

		/// <summary>The structure the deposit lies in tells it so.</summary>
		internal void SetStructureInstance(PCStructureInstance structure) => StructureInstance = structure;

		/// <summary>A new deposit of no kind, holding the resources.</summary>
		public static PCResourceDepositInstance Create(PCResourceSet resources)
		{
			var deposit = CreateInstance<PCResourceDepositInstance>();
			deposit.Collection = resources;
			deposit.OnEnable();
			return deposit;
		}

		void OnEnable()
		{
			if (!Collection) return;
			WasEmpty = IsEmpty();
			Collection.EventResourceValueChanged -= OnCollectionChanged;
			Collection.EventResourceValueChanged += OnCollectionChanged;
		}

		void OnDisable()
		{
			if (Collection) Collection.EventResourceValueChanged -= OnCollectionChanged;
		}

		void OnCollectionChanged(PCResource resource, int value)
		{
			EventResourceValueChanged?.Invoke(resource, value);
			EventNonSerializedDepositResourceValueChanged?.Invoke(this);
			if (IsEmpty() != WasEmpty)
			{
				WasEmpty = !WasEmpty;
				EventNonSerializedHeapEmptyStateChanged?.Invoke(this);
				if (WasEmpty)
				{
					EventDepositEmpty?.Invoke(this);
					if (!IsReplenishable) EventNonSerializedDepositRemoved?.Invoke(this);
				}
			}
		}

		#region Reachability
		PCTerrainGridTile Tile => StructureInstance.CenterTile;

		public bool CheckShallowWaterReachability() => Tile.CheckShallowWaterReachability();

		public bool CheckLogisticReachability() => Tile.CheckLogisticReachability();

		public bool CheckHighRegionReachability() => Tile.CheckHighRegionReachability();

		public bool CheckUnderWaterReachability() => Tile.CheckUnderWaterReachability();

		public bool IsReachable() => CheckShallowWaterReachability() && CheckLogisticReachability() && CheckHighRegionReachability() && CheckUnderWaterReachability();
		#endregion

		/// <summary>
		/// The deposit structures within the building's range of the coords, in the district, of the
		/// kinds its first function extracts.
		/// </summary>
		public static IEnumerable<PCStructureInstance> GetDepositsInRange(PCBuilding building, PCBuildingManager buildingManager,
			PCResourceDepositManager depositManager, PCCluster cluster, PCWorldObjectGridCoords coords, ref PCBuildingRange.RangeData range)
		{
			range = building.GetRange(cluster);
			int activeRange = range.ActiveRange;
			var kinds = building.GetFunction().RelatedBuildingMode.Asset.Data.FunctionDepositList;
			return depositManager.GetState().DepositStructures.Where(structure => structure.GetResourceDepositInstance()
				&& kinds.Contains(structure.GetResourceDepositInstance().ResourceDeposit.GetId())
				&& PCWorldObjectController.IsInRange(activeRange, coords, structure.CenterTile)).ToList();
		}
	}
}
