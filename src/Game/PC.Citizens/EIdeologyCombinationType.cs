namespace PC.Citizens
{
	/// <summary>A tribe's ideology: old or new world, liberty or autocracy.</summary>
	public enum EIdeologyCombinationType
	{
		NewWorldLiberty,
		NewWorldAutocracy,
		OldWorldLiberty,
		OldWorldAutocracy
	}
}
