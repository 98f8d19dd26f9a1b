using System;

/// <summary>The table record of a game event's choice: its text.</summary>
[Serializable]
public class PCDataGameEventChoicesTuple
{
	public string BodyLocalizationKey;
}
