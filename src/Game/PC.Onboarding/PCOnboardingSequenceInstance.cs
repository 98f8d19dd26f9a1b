using UnityEngine;
using VM;

namespace PC.Onboarding
{
	/// <summary>
	/// A step of an onboarding sequence as it is shown: its sequence's texts and buttons, the interface
	/// element it highlights, the element whose use closes it, where the arrows point and the step after
	/// it (none for the last).
	/// </summary>
	public class PCOnboardingSequenceInstance : VMSerializableScriptableObject
	{
		[field: SerializeField] public string ID { get; private set; }
		[field: SerializeField] public PCOnboardingSequence OnboardingSequence { get; private set; }
		[field: SerializeField] public PCOnboardingElement OnboardingElement { get; private set; }
		/// <summary>The element whose use closes the step; none when its own buttons do.</summary>
		[field: SerializeField] public PCOnboardingElement ClosingOnboardingElement { get; private set; }
		/// <summary>Where the arrows point instead of beside the element; none to point beside it.</summary>
		[field: SerializeField] public PCOnboardingElement PrimaryArrowOverride { get; private set; }
		[field: SerializeField] public PCOnboardingElement SecondaryArrowOverride { get; private set; }
		[field: SerializeField] public PCOnboardingSequenceInstance NextSequence { get; private set; }

		PCDataOnboardingSequenceTuple Data => OnboardingSequence.Asset.Data;

		public string TitleKey => Data.TitleKey;

		public string DescriptionKey => Data.DescriptionKey;

		public bool HasOkButton => Data.HasOkButton;

		public bool LockCamera => Data.LockCamera;
	}
}
