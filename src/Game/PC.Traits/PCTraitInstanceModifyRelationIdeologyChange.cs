namespace PC.Traits
{
	/// <summary>A trait that changes how much the ideologies of the tribes it affects move their relation (IntValues[0] a day).</summary>
	public class PCTraitInstanceModifyRelationIdeologyChange : PCTraitInstanceModifyTribeFeature
	{
	}
}
