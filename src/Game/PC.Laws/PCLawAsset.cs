using VM;

namespace PC.Laws
{
	/// <summary>A law's content asset: its table record.</summary>
	public class PCLawAsset : VMAsset<PCDataLawsTuple>
	{
	}
}
