using VM;

namespace PC
{
	/// <summary>A deposit kind's content asset: its table record.</summary>
	public class PCResourceDepositAsset : VMAsset<PCDataResourceDepositsTuple>
	{
	}
}
