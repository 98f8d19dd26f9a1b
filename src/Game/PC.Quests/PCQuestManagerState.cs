using System;

namespace PC.Quests
{
	/// <summary>The quest manager's state: whether the radio has sent anything yet, which opens expeditions.</summary>
	[Serializable]
	public class PCQuestManagerState
	{
		public bool AnyTransmissionDone;
	}
}
