using System;
using System.Linq;

namespace PC
{
	/// <summary>A citizen's illness, and whether it is being cured in a hospital or kept in isolation.</summary>
	[Serializable]
	public class PCCitizenDiseaseManager
	{
		const string SicknessCategoryId = "Sickness";

		public bool Healing;
		public bool Isolated;

		/// <summary>Set by the citizen.</summary>
		public PCCitizen Citizen { get; internal set; }

		/// <summary>The citizen has a status of the sickness category.</summary>
		public bool IsSick() => Citizen.StatusManager.ActiveStatuses.Any(status => status.CategoryAsset && status.CategoryAsset.Data.ID == SicknessCategoryId);

		/// <summary>The citizen lies in a hospital, cured or isolated.</summary>
		public bool IsHospitalized() => Healing || Isolated;

		public bool IsHealingOrIsolated() => Healing || Isolated;

		public bool IsCurrentlyCuringInHospital() => Healing;
	}
}
