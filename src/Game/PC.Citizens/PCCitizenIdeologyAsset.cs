/*
 * Keeps an ideology's icon and the localisation keys of its name and description, and translates
 * those keys each time a getter is called.
 */
using PC.Extensions;
using UnityEngine;
using VM;

namespace PC.Citizens
{
	/// <summary>An ideology's content asset: its name, icon and description.</summary>
	public class PCCitizenIdeologyAsset : VMAsset
	{
		[SerializeField] string NameKey;
		[SerializeField] Sprite Icon;
		[SerializeField] string DescriptionKey;

		public Sprite GetIcon => Icon;

		public string GetLocalizedName() => NameKey.GetTranslationFromId();

		public string GetLocalizedDescription() => DescriptionKey.GetTranslationFromId();
	}
}
