using System;
using System.Linq;
using PC.Extensions;

namespace PC
{
	/// <summary>A district's disease: how likely it spreads there, and how many of its citizens are sick.</summary>
	[Serializable]
	public class PCClusterDiseaseManager
	{
		/// <summary>The label key of the spreading chance (low, medium, high).</summary>
		public string DiseaseSpreadingChanceKey;

		/// <summary>Set by the district.</summary>
		public PCCluster Cluster { get; internal set; }

		public string GetDiseaseSpreadingChanceLabel() => DiseaseSpreadingChanceKey.GetTranslationFromId();

		public int GetSickCitizensCount() => Cluster.ClusterCitizenManager.Citizens.Count(citizen => citizen.CitizenDiseaseManager.IsSick());

		/// <summary>The district, as a list of contaminated districts names it.</summary>
		public override string ToString() => Cluster.GetClusterName();
	}
}
