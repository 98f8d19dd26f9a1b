using System;

/// <summary>The table record of a game event: its texts and what kind of window it opens.</summary>
[Serializable]
public class PCDataGameEventsTuple
{
	public string ID;
	public string EventHeaderLocalizationKey;
	public string BodyLocalizationKey;
	public string SubheaderNameKey;
	/// <summary>A major event: a larger window with its own graphic.</summary>
	public bool MajorEvent;
	/// <summary>An ending: its graphic follows the ideologies the player's choices supported.</summary>
	public bool UseEndGameGraphics;
	/// <summary>A story fragment that the collectables window keeps.</summary>
	public bool IsCollectable;
	public bool ShowGameStats;
	/// <summary>An event met while exploring the map.</summary>
	public bool ExplorationEvent;
}
