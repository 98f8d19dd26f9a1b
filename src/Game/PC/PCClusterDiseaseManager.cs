using System;
using System.Collections.Generic;
using PC.Extensions;

namespace PC
{
	/// <summary>A district's disease: how likely it spreads there, and the epidemic threatening it, if any.</summary>
	[Serializable]
	public class PCClusterDiseaseManager
	{
		/// <summary>The label key of the spreading chance (low, medium, high).</summary>
		public string DiseaseSpreadingChanceKey;
		/// <summary>The chance, in percent, that the disease spreads, with every trait and status counted.</summary>
		public float FinalDiseaseSpreadingChance;
		/// <summary>The name key of the disease of the epidemic threatening the district; none while none does.</summary>
		public string EpidemicTypeKey;
		/// <summary>The chance, in percent, that the epidemic breaks out in the district.</summary>
		public float EpidemicChance;

		/// <summary>Set by the district.</summary>
		public PCCluster ProvideRelatedCluster { get; internal set; }

		bool IsEpidemicThreatening => !string.IsNullOrEmpty(EpidemicTypeKey);

		public string GetDiseaseSpreadingChanceLabel() => DiseaseSpreadingChanceKey.GetTranslationFromId();

		/// <summary>The line that opens the district's epidemic info; empty without an epidemic.</summary>
		public string EpidemicPreInfo() => IsEpidemicThreatening
			? LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_EpidemicPreInfo.GetTranslationFromId(new Dictionary<string, string> { { "ClusterName", ProvideRelatedCluster ? ProvideRelatedCluster.GetClusterName() : "" } })
			: "";

		public string EpidemicSpreadingChanceLabel() => IsEpidemicThreatening ? $"{EpidemicChance:0}%" : "";

		public string EpidemicTypeInfo() => IsEpidemicThreatening
			? LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_EpidemicTypeInfo.GetTranslationFromId(new Dictionary<string, string> { { "DiseaseName", EpidemicTypeKey.GetTranslationFromId() } })
			: "";

		/// <summary>The district, as a list of the districts an epidemic threatens names it.</summary>
		public override string ToString() => ProvideRelatedCluster.GetClusterName();

		/// <summary>A disease manager reads as true while it exists.</summary>
		public static implicit operator bool(PCClusterDiseaseManager manager) => manager != null;
	}
}
