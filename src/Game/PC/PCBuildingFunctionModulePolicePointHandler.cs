using VM;

namespace PC
{
	/// <summary>A police point's work against its district's crime.</summary>
	public class PCBuildingFunctionModulePolicePointHandler : VMSerializableScriptableObject
	{
	}
}
