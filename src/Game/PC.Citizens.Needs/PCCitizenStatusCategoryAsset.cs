using UnityEngine;
using VM;

namespace PC.Citizens.Needs
{
	/// <summary>A status category's content asset (thirst, hunger, health...): its table record and icon.</summary>
	public class PCCitizenStatusCategoryAsset : VMAsset<PCDataCitizenStatusesCategoriesTuple>
	{
		[SerializeField] Sprite Icon;

		public Sprite GetIcon => Icon;
	}
}
