using UnityEngine;
using VM;

namespace PC.TechTree
{
	/// <summary>A perk's content asset: its table record and icon.</summary>
	public class PCTechTreePerkAsset : VMAsset<PCDataTechTreeTuple>
	{
		[SerializeField] Sprite Icon;

		public Sprite GetIcon => Icon;
	}
}
