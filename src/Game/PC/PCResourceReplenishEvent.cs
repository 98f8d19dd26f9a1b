using System;

namespace PC
{
	/// <summary>A pending refill of a deposit's resource: game ticks until it comes.</summary>
	[Serializable]
	public class PCResourceReplenishEvent
	{
		public int TimeLeft;
	}
}
