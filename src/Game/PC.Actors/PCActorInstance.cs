using UnityEngine;
using VM;

namespace PC.Actors
{
	/// <summary>A character of the story as it appears in this game.</summary>
	public class PCActorInstance : VMSerializableScriptableObject
	{
		[field: SerializeField] public PCActor Actor { get; private set; }
	}
}
