using System;
using UnityEngine;
using VM;
using Zenject;

namespace PC.TerrainGrid
{
	/// <summary>
	/// A tile of the map: its place on the grid, its ground, how seen it is, the structure standing on it,
	/// the land it lies on, and whether the city's people can reach it with the equipment they have.
	/// </summary>
	public class PCTerrainGridTile : VMSerializableScriptableObject
	{
		/// <summary>What the tile is: ground or water.</summary>
		public enum ETerrain
		{
			Ground,
			ShallowWater,
			DeepWater
		}

		public int GlobalIndex_X;
		public int GlobalIndex_Y;
		public ETerrain Terrain;
		/// <summary>Walled off: the city's workers can't reach it yet.</summary>
		public bool ClosedTerrain;
		public PCTerrainGridTileVisibilityController.Visibility Visibility = PCTerrainGridTileVisibilityController.Visibility.Seen;
		[SerializeField] PCStructureInstance Structure;
		public bool HighRegion;
		public bool UnderWater;
		public bool OutsideLogisticArea;
		/// <summary>The land the tile lies on: tiles of one region reach each other without crossing water.</summary>
		public int Region;
		[NonSerialized] PCTerrainGridTileVisibilityController _VisibilityController;

		[Inject] PCTerrainGridManager GridManager;

		public PCTerrainGridTileVisibilityController VisibilityController => _VisibilityController ??= new PCTerrainGridTileVisibilityController(this);

		public bool IsHiddenInFogOfWar => Visibility == PCTerrainGridTileVisibilityController.Visibility.HiddenInFogOfWar;

		public static bool Exist(PCTerrainGridTile tile) => tile;

		public bool IsDeepWater() => Terrain == ETerrain.DeepWater;

		public bool IsShallowWater() => Terrain == ETerrain.ShallowWater;

		public bool IsInClosedTerrain() => ClosedTerrain;

		/// <summary>The tile can be reached by land from the other tile: both lie on one region.</summary>
		public bool IsOnAvailableRegion(PCTerrainGridTile from) => from && Region == from.Region;

		/// <summary>Where carriers find the tile.</summary>
		public Vector2Int GetLogisticPosition() => new Vector2Int(GlobalIndex_X, GlobalIndex_Y);

		public bool TryGetStructure(out PCStructureInstance structure)
		{
			structure = Structure;
			return structure;
		}

		/// <summary>Shallow water needs a scavenger boat.</summary>
		public bool CheckShallowWaterReachability() => !IsShallowWater() || GridManager.GetState().HasScavengerBoat;

		public bool CheckLogisticReachability() => !OutsideLogisticArea;

		/// <summary>A high region needs climbing equipment.</summary>
		public bool CheckHighRegionReachability() => !HighRegion || GridManager.GetState().HasClimbingEquipment;

		/// <summary>Under water needs diving equipment.</summary>
		public bool CheckUnderWaterReachability() => !UnderWater || GridManager.GetState().HasDivingEquipment;
	}
}
