using PC.Extensions;
using UnityEngine;
using VM;

namespace PC.Actors
{
	/// <summary>A character of the story as it appears in this game: who gives quests and speaks in events.</summary>
	public class PCActorInstance : VMSerializableScriptableObject
	{
		[field: SerializeField] public PCActor Actor { get; private set; }

		public string GetLocalizedName() => Actor.Asset.Data.NameKey.GetTranslationFromId();

		public string GetLocalizedTitle() => Actor.Asset.Data.TitleKey.GetTranslationFromId();
	}
}
