namespace PC.Onboarding
{
	/// <summary>The tutorial hints (onboarding sequences) that game moments start.</summary>
	public class PCOnboardingSequenceManager : PCManagerWithState<PCOnboardingSequenceManagerState>
	{
	}
}
