using VM;

namespace PC
{
	/// <summary>The citizens living in a building.</summary>
	public class PCBuildingFunctionModuleCitizensHolder : VMSerializableScriptableObject
	{
	}
}
