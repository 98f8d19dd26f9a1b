namespace PC.GameEvents
{
	/// <summary>
	/// The manager of the game events.
	/// </summary>
	public class PCGameEventsManager : PCManagerWithState<PCGameEventsManagerState>
	{
	}
}
