using System;

namespace PC
{
	/// <summary>A citizen's illness, and whether it is being cured in a hospital or kept in isolation.</summary>
	[Serializable]
	public class PCCitizenDiseaseManager
	{
		public bool Sick;
		public bool Healing;
		public bool Isolated;

		public bool IsSick() => Sick;

		/// <summary>The citizen lies in a hospital, cured or isolated.</summary>
		public bool IsHospitalized() => Healing || Isolated;

		public bool IsHealingOrIsolated() => Healing || Isolated;

		public bool IsCurrentlyCuringInHospital() => Healing;
	}
}
