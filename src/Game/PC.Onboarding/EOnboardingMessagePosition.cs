namespace PC.Onboarding
{
	/// <summary>Where on the screen the onboarding message window stands.</summary>
	public enum EOnboardingMessagePosition
	{
		TopLeft,
		TopCenter,
		TopRight,
		LeftCenter,
		Middle,
		RightCenter,
		LeftBottom,
		BottomCenter,
		RightBottom
	}
}
