using UnityEngine;
using VM;

namespace PC.Buildings
{
	/// <summary>A derelict module's content asset: its table record and the icon of its warning.</summary>
	public class PCBuildingDerelictModuleAsset : VMAsset<PCDataDerelictModulesTuple>
	{
		public Sprite WarningTooltipIcon;
	}
}
