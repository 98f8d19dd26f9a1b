using UnityEngine;
using VM;

namespace PC.TechTree
{
	/// <summary>A tech-tree perk's content asset: its table record and icon.</summary>
	public class PCTechTreePerkAsset : VMAsset<PCDataTechTreePerksTuple>
	{
		[SerializeField] Sprite Icon;

		public Sprite GetIcon => Icon;
	}
}
