using VM;

namespace PC
{
	/// <summary>A point of interest's content asset: its table record.</summary>
	public class PCPointOfInterestAsset : VMAsset<PCDataPointsOfInterestTuple>
	{
	}
}
