using System.Collections.Generic;
using System.Linq;
using PC.TerrainGrid;

namespace PC
{
	/// <summary>The city's districts: the city is divided into them and they are joined again.</summary>
	public class PCClusterManager : PCManagerWithState<PCClusterManagerState>
	{
		public List<PCCluster> GetClusters() => State.Clusters;

		/// <summary>The district the tile lies in, or null.</summary>
		public PCCluster GetClusterWithTileInRange(PCTerrainGridTile tile) => State.Clusters.FirstOrDefault(cluster => cluster.Tiles.Contains(tile));

		/// <summary>A new district is divided off.</summary>
		public void CreateCluster(PCCluster cluster)
		{
			if (State.Clusters.Contains(cluster)) return;
			State.Clusters.Add(cluster);
			State.InvokeClusterCreated(cluster);
		}

		/// <summary>The district is joined back into the others.</summary>
		public void RemoveCluster(PCCluster cluster)
		{
			if (State.Clusters.Remove(cluster)) State.InvokeClusterRemoved(cluster);
		}
	}
}
