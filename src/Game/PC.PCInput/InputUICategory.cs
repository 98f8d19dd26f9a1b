namespace PC.PCInput
{
	/// <summary>
	/// The group of the controls settings tab that a bindable action is listed under.
	/// </summary>
	public enum InputUICategory
	{
		Time,
		Menu,
		Camera,
		Other
	}
}
