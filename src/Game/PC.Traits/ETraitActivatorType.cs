namespace PC.Traits
{
	/// <summary>What gives a trait: a law (a building of the law tree), a leader, a status, a tribe, a building mode, the tech tree.</summary>
	public enum ETraitActivatorType
	{
		NONE,
		BUILDING,
		LEADER,
		STATUS,
		CLAN,
		PLACEABLE,
		TECH
	}
}
