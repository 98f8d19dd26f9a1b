namespace PC.Traits
{
	/// <summary>A trait that moves the relations of the tribes it affects by an amount that depends on their value (FloatValues: bracket top, change, ...).</summary>
	public class PCTraitInstanceModifyRelationsChangeByBrackets : PCTraitInstanceModifyTribeFeature
	{
	}
}
