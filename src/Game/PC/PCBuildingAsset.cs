using VM;

namespace PC
{
	/// <summary>A kind of building's content asset: its table record.</summary>
	public class PCBuildingAsset : VMAsset<PCDataBuildingsTuple>
	{
	}
}
