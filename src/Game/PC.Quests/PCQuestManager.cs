namespace PC.Quests
{
	/// <summary>The story's progress.</summary>
	public class PCQuestManager : PCManagerWithState<PCQuestManagerState>
	{
	}
}
