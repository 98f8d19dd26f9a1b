using PC.Logistics;
using VM;

namespace PC.GameEvents
{
	/// <summary>A game event that has happened (a story beat, a choice...), and where workers answer it.</summary>
	public class PCGameEventInstance : VMAsset
	{
		public PCLogisticRequestProvider RequestProvider;
	}
}
