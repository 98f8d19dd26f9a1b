using VM;

namespace PC.Logistics
{
	/// <summary>A kind of road's content asset: its table record.</summary>
	public class PCLogisticRoadAsset : VMAsset<PCDataLogisticRoadsTuple>
	{
	}
}
