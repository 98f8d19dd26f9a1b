using System.Collections.Generic;
using System.Linq;
using PC.Extensions;
using PC.TerrainGrid;

namespace PC
{
	/// <summary>The city's districts, and their sickness and crime as the crisis tooltips sum them up.</summary>
	public class PCClusterManager : PCManagerWithState<PCClusterManagerState>
	{
		public List<PCCluster> GetClusters() => State.Clusters;

		/// <summary>The districts with sick citizens, by their disease managers.</summary>
		public List<PCClusterDiseaseManager> GetAllContaminatedClustersWithDiseaseManagers() =>
			State.Clusters.Select(cluster => cluster.ClusterDiseaseManager).Where(disease => disease.GetSickCitizensCount() > 0).ToList();

		/// <summary>How many citizens are sick, in how many districts.</summary>
		public string GetOverallEpidemicSummary()
		{
			var contaminated = GetAllContaminatedClustersWithDiseaseManagers();
			return "CRISIS_EpidemicSummary".GetTranslationFromId(new Dictionary<string, string>
			{
				{ "Sick", contaminated.Sum(disease => disease.GetSickCitizensCount()).ToString() },
				{ "Districts", contaminated.Count.ToString() }
			});
		}

		/// <summary>Each active district with crime, a line each: its name and crime.</summary>
		public string GetCrimeSummary() => string.Join("\n", State.Clusters
			.Where(cluster => cluster.Active && cluster.ClusterCitizenManager.ClusterCrimeManager.CurrentCrimeValue > 0)
			.Select(cluster => "CRISIS_CrimeSummaryLine".GetTranslationFromId(new Dictionary<string, string>
			{
				{ "District", cluster.GetClusterName() },
				{ "Crime", cluster.ClusterCitizenManager.ClusterCrimeManager.CurrentCrimeValue.ToString(System.Globalization.CultureInfo.InvariantCulture) }
			})));

		/// <summary>The district the tile lies in, or null.</summary>
		public PCCluster GetClusterWithTileInRange(PCTerrainGridTile tile) => State.Clusters.FirstOrDefault(cluster => cluster.Tiles.Contains(tile));
	}
}
