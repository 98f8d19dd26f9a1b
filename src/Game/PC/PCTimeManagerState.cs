using System;

namespace PC
{
	/// <summary>The time manager's state: the game ticks passed, whether time is paused, and whether it is ticking now.</summary>
	[Serializable]
	public class PCTimeManagerState
	{
		public long CurrentTick;
		public bool IsPaused;

		/// <summary>True while the ticks of a frame run.</summary>
		[NonSerialized] public bool IsUpdating;

		/// <summary>A state reads as true while it exists, as the view models' teardown checks do.</summary>
		public static implicit operator bool(PCTimeManagerState state) => state != null;
	}
}
