using System;
using System.Collections.Generic;
using UnityEngine;

namespace PC.Onboarding
{
	/// <summary>
	/// The onboarding manager's state: the sequences started so far, in order; the step shown now; whether
	/// the player turned onboarding off (no sequence starts then).
	/// </summary>
	[Serializable]
	public class PCOnboardingSequenceManagerState
	{
		public List<PCDataOnboardingSequenceTuple.EStartingIDKey> TriggeredSequences = new List<PCDataOnboardingSequenceTuple.EStartingIDKey>();
		[SerializeField] PCOnboardingSequenceInstance Current;
		[field: SerializeField] public bool OnboardingDisabled { get; private set; }

		/// <summary>The step shown now; none between sequences.</summary>
		public PCOnboardingSequenceInstance CurrentSequence => Current;

		/// <summary>Starts the sequence; one that can't repeat starts only the first time. Returns whether it started.</summary>
		public bool TryTriggerSequenceById(PCDataOnboardingSequenceTuple.EStartingIDKey id, bool canRepeat = true)
		{
			if (OnboardingDisabled) return false;
			if (!canRepeat && TriggeredSequences.Contains(id)) return false;
			TriggeredSequences.Add(id);
			return true;
		}

		/// <summary>The step of that id is done: its next step is shown, or none after the last.</summary>
		public void CloseCurrent(string id)
		{
			if (!Current || Current.ID != id) return;
			Current = Current.NextSequence;
		}

		/// <summary>The rest of the sequence shown now is skipped.</summary>
		public void SkipFullSequence() => Current = null;

		/// <summary>Onboarding is turned off: the sequence shown now ends and no other starts.</summary>
		public void SkipOnboarding()
		{
			OnboardingDisabled = true;
			Current = null;
		}
	}
}
