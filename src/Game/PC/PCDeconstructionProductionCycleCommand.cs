using UnityEngine;

namespace PC
{
	/// <summary>A structure being taken down, and what it was.</summary>
	public class PCDeconstructionProductionCycleCommand : PCDeconstructionCommand, IConstructionProductionCycleProvider
	{
		[SerializeField] PCBuilding Archetype;

		public PCBuilding GetConstructionArchetype => Archetype;
	}
}
