using VM;

namespace PC.Onboarding
{
	/// <summary>A tutorial hint (an onboarding sequence); its ID names it.</summary>
	public class PCOnboardingSequence : VMAsset
	{
	}
}
