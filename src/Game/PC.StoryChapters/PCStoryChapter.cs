using VM;

namespace PC.StoryChapters
{
	/// <summary>A chapter of the story: its content asset.</summary>
	public class PCStoryChapter : VMSerializableScriptableObject
	{
		public PCStoryChapterAsset Asset;
	}
}
