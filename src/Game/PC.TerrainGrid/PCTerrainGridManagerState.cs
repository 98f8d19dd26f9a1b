using System;
using System.Collections.Generic;

namespace PC.TerrainGrid
{
	/// <summary>The map grid's state: its tiles.</summary>
	[Serializable]
	public class PCTerrainGridManagerState
	{
		public List<PCTerrainGridTile> Tiles = new List<PCTerrainGridTile>();
	}
}
