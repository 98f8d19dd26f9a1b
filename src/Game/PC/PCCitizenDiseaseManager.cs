using System;

namespace PC
{
	/// <summary>A citizen's illness.</summary>
	[Serializable]
	public class PCCitizenDiseaseManager
	{
		public bool Sick;

		public bool IsSick() => Sick;
	}
}
