using UnityEngine;
using VM;

namespace PC.Actors
{
	/// <summary>
	/// A character's content asset: its record, its small portrait, and its large character image, a
	/// resource loaded while some view holds it and unloaded when the last one lets go.
	/// </summary>
	public class PCActorAsset : VMAsset<PCDataActorsTuple>
	{
		[SerializeField] VMResourceObject CharacterImage;
		[SerializeField] Sprite CharacterIcon;

		public void LoadCharacterImages(object holder) => CharacterImage.LoadItem<Sprite>(holder);

		public void ReleaseImages(object holder) => CharacterImage.ReleaseItem(holder);

		/// <summary>The character image while it is loaded, else none.</summary>
		public Sprite GetCharacterImage => CharacterImage.GetLoadedObject<Sprite>();

		/// <summary>The portrait shown beside the character's quests.</summary>
		public Sprite GetCharacterIcon => CharacterIcon;
	}
}
