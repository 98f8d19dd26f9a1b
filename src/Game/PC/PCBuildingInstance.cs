using PC.Buildings;

namespace PC
{
	/// <summary>A building standing in the city, with the function it runs now.</summary>
	public class PCBuildingInstance : PCStructureContent
	{
		public PCBuilding Building;
		public PCBuildingFunctionAbstract ActiveFunction;
		public PCBuildingDerelictModulesController DerelictModulesController;
	}
}
