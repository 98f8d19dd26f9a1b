using PC.Extensions;
using UnityEngine;
using VM;

namespace PC.Citizens
{
	/// <summary>An ideology's content asset: its icon and texts.</summary>
	public class PCCitizenIdeologyAsset : VMAsset
	{
		[SerializeField] Sprite Icon;
		[SerializeField] string NameKey;
		[SerializeField] string DescriptionKey;

		public Sprite GetIcon => Icon;

		public string GetLocalizedName() => NameKey.GetTranslationFromId();

		public string GetLocalizedDescription() => DescriptionKey.GetTranslationFromId();
	}
}
