using System;
using System.Collections.Generic;

namespace PC.Quests
{
	/// <summary>
	/// The quest manager's state: the quests under way, those succeeded and failed, the map places they
	/// point at, and whether the radio has sent anything yet, which opens expeditions.
	/// </summary>
	[Serializable]
	public class PCQuestManagerState
	{
		public List<PCQuestInstance> ActiveQuestInstances = new List<PCQuestInstance>();
		public List<PCQuestInstance> SucceededQuestInstances = new List<PCQuestInstance>();
		public List<PCQuestInstance> FailedQuestInstances = new List<PCQuestInstance>();
		public PCQuestsLocationController LocationController = new PCQuestsLocationController();
		public bool AnyTransmissionDone;
	}
}
