using PC.Extensions;
using PC.TerrainGrid;
using UnityEngine;
using VM;

namespace PC
{
	/// <summary>A structure on the map: where it stands, what stands there, its deposit and heaps, how seen it is.</summary>
	public class PCStructureInstance : VMSerializableScriptableObject, IStructureDetailsProvider
	{
		[SerializeField] string NameKey;
		[SerializeField] PCStructureContent Content;
		[SerializeField] PCResourceDepositInstance DepositInstance;
		[SerializeField] PCResourceHeapManager HeapManager;
		public PCTerrainGridTile CenterTile;
		public PCWorldObjectGridCoords GridCoords;
		public PCTerrainGridTileVisibilityController.Visibility Visibility = PCTerrainGridTileVisibilityController.Visibility.Seen;

		public PCBuildingInstance BuildingInstance => Content as PCBuildingInstance;

		public PCStructureInstance ProvideStructureInstance => this;
		public PCBuildingInstance ProvideBuildingInstance => BuildingInstance;
		public PCBuilding ProvideBuilding => BuildingInstance ? BuildingInstance.Building : null;

		public string GetName() => NameKey.GetTranslationFromId();

		public PCStructureContent GetStructureContent() => Content;

		public PCResourceDepositInstance GetResourceDepositInstance() => DepositInstance;

		public PCResourceHeapManager GetHeapManager() => HeapManager;
	}
}
