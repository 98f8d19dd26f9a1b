namespace PC
{
	/// <summary>Whatever a structure tooltip describes: a structure, or a placement preview with no structure.</summary>
	public interface IStructureDetailsProvider
	{
		PCStructureInstance ProvideStructureInstance { get; }
		PCBuildingInstance ProvideBuildingInstance { get; }
		PCBuilding ProvideBuilding { get; }
	}
}
