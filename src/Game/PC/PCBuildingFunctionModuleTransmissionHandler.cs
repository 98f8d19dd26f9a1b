using VM;

namespace PC
{
	/// <summary>A radio tower's broadcasts.</summary>
	public class PCBuildingFunctionModuleTransmissionHandler : VMSerializableScriptableObject
	{
	}
}
