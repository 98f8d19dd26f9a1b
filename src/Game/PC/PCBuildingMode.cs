using UnityEngine;
using VM;

namespace PC
{
	/// <summary>A mode a building function belongs to, with its content asset.</summary>
	public class PCBuildingMode : VMAsset
	{
		[SerializeField] PCBuildingModeAsset ModeAsset;

		public PCBuildingModeAsset Asset => ModeAsset;
	}
}
