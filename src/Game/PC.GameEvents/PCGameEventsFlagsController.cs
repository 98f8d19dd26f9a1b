namespace PC.GameEvents
{
	/// <summary>The flags that game events raise (a crisis, a story turn); the event window takes it but reads nothing from it.</summary>
	public class PCGameEventsFlagsController
	{
	}
}
