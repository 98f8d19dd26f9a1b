namespace PC.Traits
{
	/// <summary>A trait that changes the relations of the tribes it affects by a percentage of their change (FloatValues[0]).</summary>
	public class PCTraitInstanceModifyRelationChange : PCTraitInstanceModifyTribeFeature
	{
	}
}
