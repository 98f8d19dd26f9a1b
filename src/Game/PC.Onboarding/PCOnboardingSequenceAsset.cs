using VM;

namespace PC.Onboarding
{
	/// <summary>An onboarding sequence's content asset: its table record.</summary>
	public class PCOnboardingSequenceAsset : VMAsset<PCDataOnboardingSequenceTuple>
	{
	}
}
