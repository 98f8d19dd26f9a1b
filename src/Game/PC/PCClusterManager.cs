using System.Collections.Generic;
using System.Linq;
using PC.Extensions;
using PC.TerrainGrid;

namespace PC
{
	/// <summary>
	/// The city's districts: the city is divided into them and they are joined again; their sickness
	/// and crime as the crisis tooltips sum them up.
	/// </summary>
	public class PCClusterManager : PCManagerWithState<PCClusterManagerState>
	{
		public List<PCCluster> GetClusters() => State.Clusters;

		/// <summary>The districts an epidemic threatens, by their disease managers.</summary>
		public List<PCClusterDiseaseManager> GetAllContaminatedClustersWithDiseaseManagers() =>
			State.Clusters.Select(cluster => cluster.ClusterDiseaseManager).Where(disease => !string.IsNullOrEmpty(disease.EpidemicTypeKey)).ToList();

		/// <summary>How many citizens are sick in the city, and how many districts an epidemic threatens.</summary>
		public string GetOverallEpidemicSummary() => "CRISIS_EpidemicSummary".GetTranslationFromId(new Dictionary<string, string>
		{
			{ "Sick", State.Clusters.Sum(cluster => cluster.ClusterCitizenManager.GetTotalSickCitizens()).ToString() },
			{ "Districts", GetAllContaminatedClustersWithDiseaseManagers().Count.ToString() }
		});

		/// <summary>Each active district with crime, a line each: its name and crime.</summary>
		public string GetCrimeSummary() => string.Join("\n", State.Clusters
			.Where(cluster => cluster.Active && cluster.ClusterCitizenManager.ClusterCrimeManager.CurrentCrimeValue > 0)
			.Select(cluster => "CRISIS_CrimeSummaryLine".GetTranslationFromId(new Dictionary<string, string>
			{
				{ "District", cluster.GetClusterName() },
				{ "Crime", cluster.ClusterCitizenManager.ClusterCrimeManager.CurrentCrimeValue.ToString() }
			})));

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
