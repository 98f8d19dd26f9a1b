using System.Linq;
using PC.Citizens;
using UnityEngine;
using VM;

namespace PC
{
	/// <summary>The experience a cycle of study gives, shared among the tribes of its workers.</summary>
	public class PCBuildingFunctionModuleExperienceGatheringHandler : VMSerializableScriptableObject
	{
		public PCCitizenWorkforce Workforce;
		[SerializeField] float ExperiencePerCycle;

		public float GetExperiencePoolGatheredOnFinishedProductionCycle() => ExperiencePerCycle;

		/// <summary>The tribe's share of a cycle's experience: as many parts as it has workers here.</summary>
		public float GetExperienceGatheredByTribeOnFinishedProductionCycle(PCCitizenTribe tribe)
		{
			int workers = Workforce.WorkingCitizens.Count;
			return workers == 0 ? 0f : ExperiencePerCycle * Workforce.WorkingCitizens.Count(citizen => citizen.Tribe == tribe) / workers;
		}
	}
}
