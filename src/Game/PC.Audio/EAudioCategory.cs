namespace PC.Audio
{
	/// <summary>
	/// A group of the game's audio mixer that has its own volume and mute switch.
	/// </summary>
	public enum EAudioCategory
	{
		Master,
		Music,
		Effects,
		Ambience,
		Interface
	}
}
