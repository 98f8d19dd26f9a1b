namespace PC.Traits
{
	/// <summary>A trait that changes what buildings cost to build.</summary>
	public class PCTraitInstanceModifyConstructionCost : PCTraitInstance
	{
	}
}
