using VM;

namespace PC.Citizens
{
	/// <summary>A tribe's leader, or a candidate to lead it.</summary>
	public class PCCitizenLeader : VMSerializableScriptableObject
	{
	}
}
