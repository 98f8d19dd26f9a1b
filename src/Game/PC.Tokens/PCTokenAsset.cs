using UnityEngine;
using VM;

namespace PC.Tokens
{
	/// <summary>A token's content asset: its table record and icon.</summary>
	public class PCTokenAsset : VMAsset<PCDataTokensTuple>
	{
		public Sprite Icon;
	}
}
