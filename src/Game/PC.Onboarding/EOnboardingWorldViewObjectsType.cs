namespace PC.Onboarding
{
	/// <summary>Which world objects a highlighted element lights up.</summary>
	public enum EOnboardingWorldViewObjectsType
	{
		Resources,
		Derelicts,
		ResourcesAndDerelicts
	}
}
