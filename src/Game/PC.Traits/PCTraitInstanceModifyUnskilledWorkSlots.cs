namespace PC.Traits
{
	/// <summary>A trait that adds or takes unskilled worker slots of the buildings it targets.</summary>
	public class PCTraitInstanceModifyUnskilledWorkSlots : PCTraitInstance
	{
	}
}
