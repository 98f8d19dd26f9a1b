namespace PC.Citizens
{
	/// <summary>What the tribes' leaders say about the city: the comment one of them is speaking now.</summary>
	public class PCCitizenLeadersCommentsManager : PCManagerWithState<PCCitizenLeadersCommentsManagerState>
	{
	}
}
