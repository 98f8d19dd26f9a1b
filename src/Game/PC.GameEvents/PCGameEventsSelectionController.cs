using System;

namespace PC.GameEvents
{
	/// <summary>
	/// Which game event the player has open, if any.
	/// </summary>
	[Serializable]
	public class PCGameEventsSelectionController
	{
		public PCGameEventInstance CurrentEvent;
	}
}
