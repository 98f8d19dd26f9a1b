using UnityEngine;
using VM;

namespace PC.Laws
{
	/// <summary>A law's content asset: its table record and icon.</summary>
	public class PCLawAsset : VMAsset<PCDataLawsTuple>
	{
		[SerializeField] Sprite Icon;

		public Sprite GetIcon => Icon;
	}
}
