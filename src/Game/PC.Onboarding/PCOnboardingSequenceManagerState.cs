using System;
using System.Collections.Generic;

namespace PC.Onboarding
{
	/// <summary>The onboarding manager's state: the sequences started so far, in order.</summary>
	[Serializable]
	public class PCOnboardingSequenceManagerState
	{
		public List<PCDataOnboardingSequenceTuple.EStartingIDKey> TriggeredSequences = new List<PCDataOnboardingSequenceTuple.EStartingIDKey>();

		/// <summary>Starts the sequence; one that can't repeat starts only the first time. Returns whether it started.</summary>
		public bool TryTriggerSequenceById(PCDataOnboardingSequenceTuple.EStartingIDKey id, bool canRepeat = true)
		{
			if (!canRepeat && TriggeredSequences.Contains(id)) return false;
			TriggeredSequences.Add(id);
			return true;
		}
	}
}
