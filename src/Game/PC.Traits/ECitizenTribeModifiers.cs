namespace PC.Traits
{
	/// <summary>How a trait changes a relation: by a share of its change, or by an amount per bracket of its value.</summary>
	public enum ECitizenTribeModifiers
	{
		RELATIONS_CHANGE_PERCENTAGE,
		RELATION_CHANGE_BY_BRACKETS
	}
}
