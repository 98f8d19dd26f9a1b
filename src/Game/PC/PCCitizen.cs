using UnityEngine;
using VM;

namespace PC
{
	/// <summary>A citizen: here, its health and whether it is at its workplace.</summary>
	public class PCCitizen : VMSerializableScriptableObject
	{
		public bool IsPoisoned;
		[SerializeField] bool InWorkplace;
		public PCCitizenDiseaseManager CitizenDiseaseManager = new PCCitizenDiseaseManager();

		public bool IsInWorkplace() => InWorkplace;
	}
}
