using System;
using System.Collections.Generic;
using System.Linq;
using PC.Extensions;
using PC.Logistics;
using PC.TerrainGrid;
using UnityEngine;
using VM;

namespace PC
{
	/// <summary>
	/// A structure on the map: where it stands, what stands there, its deposit, heaps and supplies, its
	/// states, how seen it is; tells when what stands there changes.
	/// </summary>
	public class PCStructureInstance : VMSerializableScriptableObject, IStructureDetailsProvider
	{
		[SerializeField] string NameKey;
		[SerializeField] PCStructureContent Content;
		[SerializeField] PCResourceDepositInstance DepositInstance;
		[SerializeField] PCResourceHeapManager HeapManager;
		[SerializeField] PCResourceSupplyManager SupplyManager;
		public PCLogisticPoint LogisticPoint;
		public PCStructureStatesManager StatesManager;
		public PCTerrainGridTile CenterTile;
		public PCWorldObjectGridCoords GridCoords;
		public PCTerrainGridTileVisibilityController.Visibility Visibility = PCTerrainGridTileVisibilityController.Visibility.Seen;

		public event Action<PCStructureContent, PCStructureContent> EventNonSerializedContentChanged;

		public PCBuildingInstance BuildingInstance => Content as PCBuildingInstance;

		public PCStructureInstance ProvideStructureInstance => this;
		public PCBuildingInstance ProvideBuildingInstance => BuildingInstance;
		public PCBuilding ProvideBuilding => BuildingInstance ? BuildingInstance.Building : null;

		/// <summary>The deposit standing here knows its structure.</summary>
		void OnEnable()
		{
			if (DepositInstance) DepositInstance.StructureInstance = this;
		}

		/// <summary>A new structure holding the resources as its deposit, as goods thrown away lie on the map.</summary>
		public static PCStructureInstance CreateDerelictOfResources(PCResourceSet resources)
		{
			var structure = CreateInstance<PCStructureInstance>();
			structure.DepositInstance = PCResourceDepositInstance.Create(resources);
			structure.OnEnable();
			return structure;
		}

		public string GetName() => NameKey.GetTranslationFromId();

		public string GetNameKey() => NameKey;

		public PCStructureContent GetStructureContent() => Content;

		public PCResourceDepositInstance GetResourceDepositInstance() => DepositInstance;

		public PCResourceHeapManager GetHeapManager() => HeapManager;

		public PCResourceSupplyManager GetSupplyManager() => SupplyManager;

		/// <summary>True when the structure stands side by side with one of the structures.</summary>
		public bool IsNeighbour(IEnumerable<PCStructureInstance> structures) => structures.Any(other => other && other.CenterTile && CenterTile
			&& Math.Abs(other.CenterTile.GlobalIndex_X - CenterTile.GlobalIndex_X) + Math.Abs(other.CenterTile.GlobalIndex_Y - CenterTile.GlobalIndex_Y) == 1);
	}
}
