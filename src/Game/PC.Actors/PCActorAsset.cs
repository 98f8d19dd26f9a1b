using System.Collections.Generic;
using UnityEngine;
using VM;

namespace PC.Actors
{
	/// <summary>
	/// A character's content asset: its record and its large character image, which is loaded while
	/// some view holds it and released when the last one lets go.
	/// </summary>
	public class PCActorAsset : VMAsset<PCDataActorsTuple>
	{
		[SerializeField] Sprite CharacterImage;

		readonly HashSet<object> ImageHolders = new HashSet<object>();

		public void LoadCharacterImages(object holder) => ImageHolders.Add(holder);

		public void ReleaseImages(object holder) => ImageHolders.Remove(holder);

		/// <summary>The character image while it is loaded, else none.</summary>
		public Sprite GetCharacterImage() => ImageHolders.Count > 0 ? CharacterImage : null;
	}
}
