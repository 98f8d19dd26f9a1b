using VM;

namespace PC
{
	/// <summary>A radio tower's calling in of new citizens.</summary>
	public class PCBuildingFunctionModuleImmigrationHandler : VMSerializableScriptableObject
	{
	}
}
