using UnityEngine;
using VM;

namespace PC
{
	/// <summary>A kind of building's content asset: its table record and icon.</summary>
	public class PCBuildingAsset : VMAsset<PCDataBuildingsTuple>
	{
		[SerializeField] Sprite Icon;

		public Sprite GetIcon => Icon;
	}
}
