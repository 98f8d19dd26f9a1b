namespace PC.StoryChapters
{
	/// <summary>The story's chapters: which one the city is in.</summary>
	public class PCStoryChaptersManager : PCManagerWithState<PCStoryChaptersManagerState>
	{
	}
}
