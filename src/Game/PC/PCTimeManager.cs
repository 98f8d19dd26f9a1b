using Zenject;

namespace PC
{
	/// <summary>The game's clock: the ticks passed since the run began, a day being the defaults' ticks per cycle.</summary>
	public class PCTimeManager : PCManagerWithState<PCTimeManagerState>
	{
		[Inject] PCDefaults Defaults;

		/// <summary>The day the game is in, the first being day 1.</summary>
		public int GetCurrentDay() => (int)(State.CurrentTick / Defaults.Data.BaseTicksPerCycle) + 1;
	}
}
