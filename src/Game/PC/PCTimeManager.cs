using System;
using Zenject;

namespace PC
{
	/// <summary>
	/// The game's clock: the ticks passed since the run began, a day being the defaults' ticks per cycle;
	/// tells its listeners how far the day's milestone has come.
	/// </summary>
	public class PCTimeManager : PCManagerWithState<PCTimeManagerState>
	{
		[Inject] PCDefaults Defaults;

		event Action<int> EventTimeMilestoneProgressUpdated;

		/// <summary>More ticks are to run in the frame under way (the game runs fast).</summary>
		public bool WillBeAnotherTickInThisFrame { get; private set; }

		public void AddStateTimeMilestoneProgressUpdatedListener(Action<int> listener) => EventTimeMilestoneProgressUpdated += listener;

		public void RemoveStateTimeMilestoneProgressUpdatedListener(Action<int> listener) => EventTimeMilestoneProgressUpdated -= listener;

		/// <summary>The day the game is in, the first being day 1.</summary>
		public int GetCurrentDay() => (int)(State.CurrentTick / Defaults.Data.BaseTicksPerCycle) + 1;
	}
}
