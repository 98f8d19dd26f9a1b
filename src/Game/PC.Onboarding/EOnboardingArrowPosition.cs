namespace PC.Onboarding
{
	/// <summary>The side of the highlighted element that its arrow stands on.</summary>
	public enum EOnboardingArrowPosition
	{
		Bottom,
		Right,
		Left,
		Top
	}
}
