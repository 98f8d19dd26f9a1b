using System;
using System.Collections.Generic;
using System.Linq;

namespace PC.GameEvents
{
	/// <summary>The game events manager's state: the events that have happened, the one the player has open, and the statistics of the player's choices.</summary>
	[Serializable]
	public class PCGameEventsManagerState
	{
		public List<PCGameEventInstance> Events = new List<PCGameEventInstance>();
		public PCGameEventsSelectionController GameEventsSelectionController = new PCGameEventsSelectionController();
		public PCChoicesStatisticsManager ChoicesStatisticsManager = new PCChoicesStatisticsManager();

		/// <summary>The event of that id once it has happened, else null.</summary>
		public PCGameEventInstance GetEventByID(string id) => Events.FirstOrDefault(gameEvent => gameEvent.GetId() == id);
	}
}
