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
		/// <summary>The first step of the sequence each id starts.</summary>
		public Dictionary<PCDataOnboardingSequenceTuple.EStartingIDKey, PCOnboardingSequenceInstance> SequencesById = new Dictionary<PCDataOnboardingSequenceTuple.EStartingIDKey, PCOnboardingSequenceInstance>();
		[SerializeField] PCOnboardingSequenceInstance Current;
		[field: SerializeField] public bool OnboardingDisabled { get; private set; }

		/// <summary>The step shown now; none between sequences.</summary>
		public PCOnboardingSequenceInstance CurrentSequence => Current;

		/// <summary>
		/// Starts the sequence, its first step shown, while none is shown; one that can't repeat starts
		/// only the first time. Returns whether it started.
		/// </summary>
		public bool TryTriggerSequenceById(PCDataOnboardingSequenceTuple.EStartingIDKey id, bool canRepeat = true)
		{
			if (OnboardingDisabled || Current) return false;
			if (!canRepeat && TriggeredSequences.Contains(id)) return false;
			if (!SequencesById.TryGetValue(id, out var sequence)) return false;
			TriggeredSequences.Add(id);
			Current = sequence;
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
