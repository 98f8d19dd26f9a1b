using System;
using Zenject;

namespace PC
{
	/// <summary>
	/// The game's clock: the ticks passed since the run began, a day being the defaults' ticks per
	/// cycle. Game time runs a tick every frame of game time (none while paused); each tick is told to
	/// the milestone listeners.
	/// </summary>
	public class PCTimeManager : PCManagerWithState<PCTimeManagerState>
	{
		/// <summary>A game tick lasts one frame.</summary>
		const float TickSeconds = 0.1f;

		[Inject] PCDefaults Defaults;
		PCCoroutineManager CoroutineManager;

		event Action<int> EventTimeMilestoneProgressUpdated;

		public long CurrentTick => State.CurrentTick;

		[Inject]
		void Initialize(PCCoroutineManager coroutineManager)
		{
			CoroutineManager = coroutineManager;
			CoroutineManager.DelayedCall(TickSeconds, Tick);
		}

		void Tick()
		{
			State.CurrentTick++;
			EventTimeMilestoneProgressUpdated?.Invoke((int)State.CurrentTick);
			CoroutineManager.DelayedCall(TickSeconds, Tick);
		}

		public void AddStateTimeMilestoneProgressUpdatedListener(Action<int> listener) => EventTimeMilestoneProgressUpdated += listener;

		public void RemoveStateTimeMilestoneProgressUpdatedListener(Action<int> listener) => EventTimeMilestoneProgressUpdated -= listener;

		/// <summary>The day the game is in, the first being day 1.</summary>
		public int GetCurrentDay() => (int)(State.CurrentTick / Defaults.Data.BaseTicksPerCycle) + 1;
	}
}
