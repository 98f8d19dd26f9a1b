using System;

/// <summary>The table record of a hyperlink into the game's guide: its id, the page and the section it opens.</summary>
[Serializable]
public class PCDataHyperlinksTuple
{
	public enum EDestination
	{
		Data_Game
	}

	public enum EChildDestination
	{
		Data_Game_Logistics
	}

	public string ID;
}
