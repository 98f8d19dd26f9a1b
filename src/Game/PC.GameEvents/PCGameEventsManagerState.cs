using System;

namespace PC.GameEvents
{
	/// <summary>
	/// The state of the game events.
	/// </summary>
	[Serializable]
	public class PCGameEventsManagerState
	{
		public PCGameEventsSelectionController GameEventsSelectionController = new PCGameEventsSelectionController();
	}
}
