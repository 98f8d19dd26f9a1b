using VM;

namespace PC
{
	/// <summary>The part of a building's function that takes in immigrants; its panel hands it on to its parts.</summary>
	public class PCBuildingFunctionModuleImmigrationHandler : VMSerializableScriptableObject
	{
	}
}
