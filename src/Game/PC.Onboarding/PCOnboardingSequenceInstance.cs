using System;

namespace PC.Onboarding
{
	/// <summary>A tutorial hint on screen: the sequence it shows.</summary>
	[Serializable]
	public class PCOnboardingSequenceInstance
	{
		public PCOnboardingSequence OnboardingSequence;
	}
}
