namespace PC.PCInput
{
	/// <summary>
	/// A state of the input that an object turns on while it needs it (see IInputManager.EnableInputContext).
	/// </summary>
	public enum EInputContext
	{
		/// <summary>A key is being captured for a binding: the game's actions don't react to it.</summary>
		InputRemapping,
		DevCamera
	}
}
