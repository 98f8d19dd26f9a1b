using System;
using PC.Extensions;

namespace PC
{
	/// <summary>A district's disease: how likely it spreads there.</summary>
	[Serializable]
	public class PCClusterDiseaseManager
	{
		/// <summary>The label key of the spreading chance (low, medium, high).</summary>
		public string DiseaseSpreadingChanceKey;

		public string GetDiseaseSpreadingChanceLabel() => DiseaseSpreadingChanceKey.GetTranslationFromId();
	}
}
