using VM;

namespace PC.Traits
{
	/// <summary>A trait of the game, made from its content asset; trait instances in play are made of it.</summary>
	public class PCTrait : VMAssetInstance<PCTraitAsset, PCDataTraitsTuple, PCTrait>
	{
	}
}
