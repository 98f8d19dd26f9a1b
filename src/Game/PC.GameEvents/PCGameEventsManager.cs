using System.Linq;

namespace PC.GameEvents
{
	/// <summary>The game's events and the crises they can raise.</summary>
	public class PCGameEventsManager : PCManagerWithState<PCGameEventsManagerState>
	{
		public PCGameEventCrisesAssetSet CrisesAssetSet = new PCGameEventCrisesAssetSet();

		void OnEnable()
		{
			foreach (var gameEvent in State.Events.Concat(State.CollectedCollectableEvents))
			{
				gameEvent.RuntimeEventManager = State;
			}
		}
	}
}
