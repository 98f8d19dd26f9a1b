using VM;

namespace PC.Citizens
{
	/// <summary>What the tribes' leaders say about the city.</summary>
	public class PCCitizenLeadersCommentsManager : VMSerializableScriptableObject
	{
	}
}
