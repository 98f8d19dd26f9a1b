using VM;

namespace PC
{
	/// <summary>A building kind's content asset: its table record.</summary>
	public class PCBuildingAsset : VMAsset<PCDataBuildingsTuple>
	{
	}
}
