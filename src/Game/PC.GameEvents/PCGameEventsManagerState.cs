using System;
using System.Collections.Generic;
using System.Linq;

namespace PC.GameEvents
{
	/// <summary>
	/// The game events manager's state: the events that have happened, the one the player has open,
	/// the statistics of the player's choices, the story fragments collected out of how many, and the
	/// crises expected with the ticks they build up from and break out at.
	/// </summary>
	[Serializable]
	public class PCGameEventsManagerState
	{
		public List<PCGameEventInstance> Events = new List<PCGameEventInstance>();
		public PCGameEventsSelectionController GameEventsSelectionController = new PCGameEventsSelectionController();
		public PCChoicesStatisticsManager ChoicesStatisticsManager = new PCChoicesStatisticsManager();
		public List<PCGameEventInstance> CollectedCollectableEvents = new List<PCGameEventInstance>();
		public int CollectableEventsCount;
		public Dictionary<PCGameEventCrisesAsset, (int, int)> ExpectedCrisis = new Dictionary<PCGameEventCrisesAsset, (int, int)>();

		/// <summary>The event of that id once it has happened, else null.</summary>
		public PCGameEventInstance GetEventByID(string id) => Events.FirstOrDefault(gameEvent => gameEvent.GetId() == id);
	}
}
