namespace PC.Tokens
{
	/// <summary>The game's tokens, and those the city holds.</summary>
	public class PCTokensManager : PCManagerWithState<PCTokensManagerState>
	{
	}
}
