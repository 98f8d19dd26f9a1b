using System;

namespace PC
{
	/// <summary>The time manager's state: the game ticks passed.</summary>
	[Serializable]
	public class PCTimeManagerState
	{
		public long CurrentTick;
		/// <summary>The clock runs (the game is not paused).</summary>
		public bool IsUpdating;
	}
}
