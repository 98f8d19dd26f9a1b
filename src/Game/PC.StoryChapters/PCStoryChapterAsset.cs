using VM;

namespace PC.StoryChapters
{
	/// <summary>A story chapter's content asset: its table record.</summary>
	public class PCStoryChapterAsset : VMAsset<PCDataStoryChaptersTuple>
	{
	}
}
