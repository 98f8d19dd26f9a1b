using PC.Citizens;
using UnityEngine;
using VM;

namespace PC
{
	/// <summary>A citizen: here, its health, its workplace and whether it is there.</summary>
	public class PCCitizen : VMSerializableScriptableObject
	{
		public bool IsPoisoned;
		/// <summary>The workforce the citizen is employed in.</summary>
		public PCCitizenWorkforce Workplace;
		[SerializeField] bool InWorkplace;
		public PCCitizenDiseaseManager CitizenDiseaseManager = new PCCitizenDiseaseManager();

		public bool IsInWorkplace() => InWorkplace;
	}
}
