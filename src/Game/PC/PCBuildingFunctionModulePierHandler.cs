using VM;

namespace PC
{
	/// <summary>A pier's transfers of citizens between districts.</summary>
	public class PCBuildingFunctionModulePierHandler : VMSerializableScriptableObject
	{
	}
}
