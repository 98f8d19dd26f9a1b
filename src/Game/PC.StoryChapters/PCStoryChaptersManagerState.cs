using System;

namespace PC.StoryChapters
{
	/// <summary>The story chapters manager's state: the chapter under way, none between chapters.</summary>
	[Serializable]
	public class PCStoryChaptersManagerState
	{
		public PCStoryChapterInstance CurrentChapter;
	}
}
