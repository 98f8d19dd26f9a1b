using VM;

namespace PC
{
	/// <summary>A function running in a building instance.</summary>
	public abstract class PCBuildingFunctionAbstract : VMSerializableScriptableObject
	{
		public PCBuildingFunction Function;
		public PCBuildingInstance BuildingInstance;
	}
}
