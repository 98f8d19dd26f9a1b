using VM;

namespace PC.Traits
{
	/// <summary>A trait's content asset: its table record.</summary>
	public class PCTraitAsset : VMAsset<PCDataTraitsTuple>
	{
	}
}
