using UnityEngine;
using VM;

namespace PC.Citizens.Needs
{
	/// <summary>A need's content asset: its table record and icon.</summary>
	public class PCCitizenNeedAsset : VMAsset<PCDataCitizenNeedsTuple>
	{
		[SerializeField] Sprite Icon;

		public Sprite GetIcon => Icon;
	}
}
