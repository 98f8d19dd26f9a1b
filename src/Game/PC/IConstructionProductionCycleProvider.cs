using PC.Logistics;

namespace PC
{
	/// <summary>A building or taking-down work: what it is of and the priority of its jobs.</summary>
	public interface IConstructionProductionCycleProvider
	{
		PCBuilding GetConstructionArchetype { get; }
		PCLogisticPriority LogisticPriority { get; }
	}
}
