using UnityEngine;
using VM;

namespace PC
{
	/// <summary>A building mode's content asset: its table record and icon.</summary>
	public class PCBuildingModeAsset : VMAsset<PCDataBuildingsModesTuple>
	{
		[SerializeField] Sprite Icon;

		public Sprite GetIcon => Icon;
	}
}
