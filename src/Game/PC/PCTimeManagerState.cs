using System;

namespace PC
{
	/// <summary>The time manager's state: the game ticks passed.</summary>
	[Serializable]
	public class PCTimeManagerState
	{
		public long CurrentTick;
	}
}
