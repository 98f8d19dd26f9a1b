using VM;

namespace PC.GameEvents
{
	/// <summary>A game event that has happened (a story beat, a choice...).</summary>
	public class PCGameEventInstance : VMAsset
	{
	}
}
