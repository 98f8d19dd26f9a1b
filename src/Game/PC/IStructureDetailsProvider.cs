using PC.Logistics;

namespace PC
{
	/// <summary>
	/// Whatever a structure panel or tooltip describes: a structure on the map, or a kind of building or
	/// road to build; each gives what it has and null for the rest.
	/// </summary>
	public interface IStructureDetailsProvider
	{
		PCStructureInstance ProvideStructureInstance { get; }
		PCBuildingInstance ProvideBuildingInstance { get; }
		PCBuilding ProvideBuilding { get; }
		PCLogisticRoad ProvideRoad { get; }
		PCLogisticRoadInstance ProvideRoadInstance { get; }
		PCMovingBuildingInstance ProvideMovingBuildingInstance { get; }
		IConstructionProductionCycleProvider ProvideConstructionCycleProvider { get; }
	}
}
