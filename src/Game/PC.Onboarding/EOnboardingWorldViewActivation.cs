namespace PC.Onboarding
{
	/// <summary>What a highlighted element does to the world view while shown.</summary>
	public enum EOnboardingWorldViewActivation
	{
		NoActivation,
		/// <summary>Lights up the world's objects of its kind (see EOnboardingWorldViewObjectsType).</summary>
		HighlightObjects
	}
}
