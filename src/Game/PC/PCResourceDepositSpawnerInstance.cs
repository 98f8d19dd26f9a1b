using System;
using System.Collections.Generic;
using PC.TerrainGrid;
using UnityEngine;
using VM;

namespace PC
{
	/// <summary>A place where deposits of a kind grow back, within a range of its tile.</summary>
	public class PCResourceDepositSpawnerInstance : PCSpawnerInstance
	{
		/// <summary>What the spawner grows and how far from its tile.</summary>
		[Serializable]
		public class SpawnerData
		{
			public PCResourceDeposit ResourceDepositToSpawn;
			public int Range;
		}

		[SerializeField] SpawnerData Data = new SpawnerData();
		[SerializeField] PCTerrainGridTile Tile;
		[SerializeField] List<PCTerrainGridTile> TilesInRange = new List<PCTerrainGridTile>();

		public SpawnerData ProvideData => Data;
		public PCTerrainGridTile PositionTile => Tile;
		public IEnumerable<PCTerrainGridTile> ProvideTilesInRange => TilesInRange;
	}
}
