using System;
using System.Collections.Generic;

namespace PC.Onboarding
{
	/// <summary>The onboarding manager's state: the sequences started so far, in order, and the one on screen.</summary>
	[Serializable]
	public class PCOnboardingSequenceManagerState
	{
		public List<PCDataOnboardingSequenceTuple.EStartingIDKey> TriggeredSequences = new List<PCDataOnboardingSequenceTuple.EStartingIDKey>();
		/// <summary>The sequence on screen, none while no hint shows.</summary>
		public PCOnboardingSequenceInstance CurrentSequence;

		/// <summary>Starts the sequence; one that can't repeat starts only the first time. Returns whether it started.</summary>
		public bool TryTriggerSequenceById(PCDataOnboardingSequenceTuple.EStartingIDKey id, bool canRepeat = true)
		{
			if (!canRepeat && TriggeredSequences.Contains(id)) return false;
			TriggeredSequences.Add(id);
			return true;
		}
	}
}
