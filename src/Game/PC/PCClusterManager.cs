using System.Collections.Generic;
using System.Linq;
using PC.TerrainGrid;

namespace PC
{
	/// <summary>The city's districts.</summary>
	public class PCClusterManager : PCManagerWithState<PCClusterManagerState>
	{
		public List<PCCluster> GetClusters() => State.Clusters;

		/// <summary>The district the tile lies in, or null.</summary>
		public PCCluster GetClusterWithTileInRange(PCTerrainGridTile tile) => State.Clusters.FirstOrDefault(cluster => cluster.Tiles.Contains(tile));
	}
}
