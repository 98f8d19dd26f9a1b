using System;

/// <summary>
/// The table record of an onboarding sequence (a tutorial hint): its id, texts, buttons, whether the
/// camera stays locked and whether clicks on the highlighted area are blocked; and the ids that game
/// moments start sequences by.
/// </summary>
[Serializable]
public class PCDataOnboardingSequenceTuple
{
	public enum EStartingIDKey
	{
		/// <summary>A tribe's unrest reached 40.</summary>
		E40UnrestTribe,
		/// <summary>A choice added unrest.</summary>
		Seq_Unrest,
		/// <summary>An event with choices that tribes weigh differently is open.</summary>
		PooledEventToMiniEvent
	}

	public string ID;
	public string TitleKey;
	public string DescriptionKey;
	public bool HasOkButton;
	public bool LockCamera;
	public bool BlockRaycastOnHighlightedArea;
}
