using System.Collections.Generic;
using UnityEngine;
using VM;

namespace PC.Citizens
{
	/// <summary>A tribe's emblem: a custom icon, or a background with up to two attribute sprites, and their colours.</summary>
	public class PCCitizenTribeIdeologyEmblem : VMSerializableScriptableObject
	{
		[SerializeField] Sprite EmblemIcon;
		[SerializeField] List<Sprite> Attributes = new List<Sprite>();
		[SerializeField] Color BackgroundColor = Color.white;
		[SerializeField] Color AttributeColor = Color.white;

		public Sprite GetEmblemIcon => EmblemIcon;
		public List<Sprite> GetAttributes => Attributes;
		public Color GetBackgroundColor => BackgroundColor;
		public Color GetAttributeColor => AttributeColor;
	}
}
