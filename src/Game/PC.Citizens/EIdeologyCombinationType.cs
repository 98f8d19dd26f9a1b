namespace PC.Citizens
{
	/// <summary>
	/// A tribe's ideology: old or new world, liberty or autocracy. The ending names the same four by
	/// their colours (cobalt liberty, graphite autocracy), and has a neutral one when no choice took a side.
	/// </summary>
	public enum EIdeologyCombinationType
	{
		NewWorldLiberty,
		NewWorldAutocracy,
		OldWorldLiberty,
		OldWorldAutocracy,
		NeutralOldWord,
		CobaltLibertyNewWorld,
		GraphiteAutocracyNewWorld,
		CobaltLibertyOldWorld,
		GraphiteAutocracyOldWorld
	}
}
