namespace PC.GameEvents
{
	/// <summary>
	/// A game event that happens in the running game (its content comes with the events' own issue).
	/// </summary>
	public class PCGameEventInstance
	{
	}
}
