namespace PC.Traits
{
	/// <summary>A trait that changes how fast deposits refill.</summary>
	public class PCTraitInstanceModifyDepositReplenishRate : PCTraitInstance
	{
	}
}
