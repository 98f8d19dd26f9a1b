using UnityEngine;
using VM;

namespace PC.Actors
{
	/// <summary>A character of the story: its content asset.</summary>
	public class PCActor : VMSerializableScriptableObject
	{
		[field: SerializeField] public PCActorAsset Asset { get; private set; }
	}
}
