using System;
using PC.Citizens;
using PC.Logistics;

namespace PC
{
	/// <summary>
	/// A building or taking-down work: what it is of, where, its materials and what it gives, its
	/// builders and cycle, the priority of its jobs; tells when it is done.
	/// </summary>
	public interface IConstructionProductionCycleProvider
	{
		IBuildableArchetype GetConstructionArchetype { get; }
		PCLogisticPriority LogisticPriority { get; }
		PCLogisticPoint LogisticPoint { get; }
		bool IsConstructionRunning { get; }
		bool IsUpgradeCommand { get; }
		PCResourceSet GetConstructionMaterials { get; }
		PCResourceSet GetConstructionProducts { get; }

		event Action<IPCConstructionRequestsProvider> EventConstructionFinished;

		PCProductionCycle GetProductionCycle();

		float GetProductionProgress();

		PCCitizenWorkforce GetPrimaryWorkforce();
	}
}
