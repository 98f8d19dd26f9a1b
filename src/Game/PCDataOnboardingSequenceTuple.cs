using System;

/// <summary>The table record of an onboarding sequence (a tutorial hint); here, the ids that game moments start them by.</summary>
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
}
