using VM;

namespace PC
{
	/// <summary>A building mode's content asset: its table record.</summary>
	public class PCBuildingModeAsset : VMAsset<PCDataBuildingsModesTuple>
	{
	}
}
