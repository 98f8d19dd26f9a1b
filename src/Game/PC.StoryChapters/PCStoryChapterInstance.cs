using System;

namespace PC.StoryChapters
{
	/// <summary>A chapter of the story under way.</summary>
	[Serializable]
	public class PCStoryChapterInstance
	{
		public PCStoryChapter StoryChapter;
	}
}
