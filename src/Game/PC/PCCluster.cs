using System.Collections.Generic;
using PC.TerrainGrid;
using VM;

namespace PC
{
	/// <summary>A district: its tiles, buildings and citizens.</summary>
	public class PCCluster : VMSerializableScriptableObject
	{
		public List<PCTerrainGridTile> Tiles = new List<PCTerrainGridTile>();
		public PCClusterBuildingManager ClusterBuildingManager = new PCClusterBuildingManager();
		public PCClusterCitizenManager ClusterCitizenManager = new PCClusterCitizenManager();
	}
}
