using PC.Extensions;
using UnityEngine;
using VM;

namespace PC.Citizens
{
	/// <summary>A tribe skill's content asset (building, scavenging...): its table record and icon.</summary>
	public class PCCitizenSkillAsset : VMAsset<PCDataCitizenSkillsTuple>
	{
		[SerializeField] Sprite Icon;

		public Sprite GetIcon => Icon;

		public string GetLocalizedName() => Data.NameKey.GetTranslationFromId();

		public string GetLocalizedDescription() => Data.DescriptionKey.GetTranslationFromId();
	}
}
