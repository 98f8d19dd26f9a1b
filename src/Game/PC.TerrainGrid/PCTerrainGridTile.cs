using UnityEngine;
using VM;
using Zenject;

namespace PC.TerrainGrid
{
	/// <summary>
	/// A tile of the map: its place on the grid, the structure standing on it, and its terrain, which
	/// decides whether the city's people can reach it with the equipment they have.
	/// </summary>
	public class PCTerrainGridTile : VMSerializableScriptableObject
	{
		public int GlobalIndex_X;
		public int GlobalIndex_Y;
		[SerializeField] PCStructureInstance Structure;
		public bool ShallowWater;
		public bool HighRegion;
		public bool UnderWater;
		public bool ClosedTerrain;
		public bool OutsideLogisticArea;

		[Inject] PCTerrainGridManager GridManager;

		public static bool Exist(PCTerrainGridTile tile) => tile;

		public bool TryGetStructure(out PCStructureInstance structure)
		{
			structure = Structure;
			return structure;
		}

		public bool IsInClosedTerrain() => ClosedTerrain;

		/// <summary>Shallow water needs a scavenger boat.</summary>
		public bool CheckShallowWaterReachability() => !ShallowWater || GridManager.GetState().HasScavengerBoat;

		public bool CheckLogisticReachability() => !OutsideLogisticArea;

		/// <summary>A high region needs climbing equipment.</summary>
		public bool CheckHighRegionReachability() => !HighRegion || GridManager.GetState().HasClimbingEquipment;

		/// <summary>Under water needs diving equipment.</summary>
		public bool CheckUnderWaterReachability() => !UnderWater || GridManager.GetState().HasDivingEquipment;
	}
}
