using PC.GameEvents;

namespace PC.Logistics
{
	/// <summary>Going out to answer a game event at the structure that raised it.</summary>
	public class PCLogisticRequestEvent : PCLogisticRequest
	{
		public PCGameEventInstance EventProvider;
	}
}
