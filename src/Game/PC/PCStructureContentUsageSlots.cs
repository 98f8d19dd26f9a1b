using VM;

namespace PC
{
	/// <summary>A service building's places for guests.</summary>
	public class PCStructureContentUsageSlots : VMSerializableScriptableObject
	{
	}
}
