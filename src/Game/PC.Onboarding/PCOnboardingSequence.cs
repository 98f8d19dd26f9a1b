using UnityEngine;
using VM;

namespace PC.Onboarding
{
	/// <summary>An onboarding sequence (a tutorial hint) of the game, by its content asset.</summary>
	public class PCOnboardingSequence : VMSerializableScriptableObject
	{
		[field: SerializeField] public PCOnboardingSequenceAsset Asset { get; private set; }

		public string ID => Asset.Data.ID;
	}
}
