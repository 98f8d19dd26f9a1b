using PC.Extensions;
using UnityEngine;
using VM;

namespace PC.Citizens
{
	/// <summary>A short comment that a tribe's leader speaks on the HUD.</summary>
	public class PCCitizenLeaderCommentSnippet : VMSerializableScriptableObject
	{
		[field: SerializeField] public PCCitizenTribe Tribe { get; private set; }
		[field: SerializeField] public string CommentKey { get; private set; }

		/// <summary>Who speaks it: the tribe's leader.</summary>
		public PCCitizenLeader Leader => Tribe ? Tribe.TribeLeader : null;

		public string CommentText => CommentKey.GetTranslationFromId();
	}
}
