namespace PC.GameEvents
{
	/// <summary>The game's events.</summary>
	public class PCGameEventsManager : PCManagerWithState<PCGameEventsManagerState>
	{
	}
}
