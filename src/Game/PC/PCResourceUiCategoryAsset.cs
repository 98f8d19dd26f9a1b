using VM;

namespace PC
{
	/// <summary>A category of the resource summary; its id "Human" marks the resources that count people.</summary>
	public class PCResourceUiCategoryAsset : VMAsset<PCDataResourceUiCategoryTuple>
	{
	}
}
