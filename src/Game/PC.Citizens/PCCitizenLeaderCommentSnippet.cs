using UnityEngine;
using VM;

namespace PC.Citizens
{
	/// <summary>A short comment that a tribe's leader speaks on the HUD.</summary>
	public class PCCitizenLeaderCommentSnippet : VMSerializableScriptableObject
	{
		[field: SerializeField] public PCCitizenTribe Tribe { get; private set; }
	}
}
