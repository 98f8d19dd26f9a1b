using PC.Extensions;
using UnityEngine;
using VM;

namespace PC.Citizens
{
	/// <summary>An ideology's content asset: its name and icon.</summary>
	public class PCCitizenIdeologyAsset : VMAsset
	{
		[SerializeField] string NameKey;
		[SerializeField] Sprite Icon;

		public Sprite GetIcon => Icon;

		public string GetLocalizedName() => NameKey.GetTranslationFromId();
	}
}
