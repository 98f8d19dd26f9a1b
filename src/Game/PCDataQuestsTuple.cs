using System;
using System.Collections.Generic;

/// <summary>The table record of a quest: its kind, texts, whether it can be abandoned and whether the player hands it in.</summary>
[Serializable]
public class PCDataQuestsTuple
{
	public enum EType
	{
		Main,
		Side
	}

	public string ID;
	public EType Type;
	public string Name;
	public string NameKey;
	public string Description;
	public string DescriptionKey;
	/// <summary>A tribe's promise: the quest asks for a law.</summary>
	public bool IsPromiseQuest;
	public bool CanBeAbandoned;
	/// <summary>Once fulfilled, the quest waits for the player to hand it in.</summary>
	public bool PlayerFinalization;
	/// <summary>The tooltip key of each success condition, by its place.</summary>
	public List<string> SuccessConditionsTooltipsKey = new List<string>();
	/// <summary>The tooltip key of each failure condition, by its place.</summary>
	public List<string> FailureConditionsTooltipsKey = new List<string>();
}
