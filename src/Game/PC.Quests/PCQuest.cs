using PC.Laws;
using VM;

namespace PC.Quests
{
	/// <summary>A quest that a game event starts: the law it asks for, if any.</summary>
	public class PCQuest : VMAsset
	{
		public PCLaw RequestedLaw;
	}
}
