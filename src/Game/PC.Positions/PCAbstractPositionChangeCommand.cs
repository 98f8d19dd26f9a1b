using System;

namespace PC.Positions
{
	/// <summary>A citizen's way to a place: whether it is under way and whether a task ordered it; tells when it starts and ends.</summary>
	[Serializable]
	public class PCAbstractPositionChangeCommand
	{
		public bool IsRunning;
		/// <summary>A task ordered the way (a carrier's), not the citizen's own day.</summary>
		public bool Order;

		public event Action<PCAbstractPositionChangeCommand> EventStarted;
		public event Action<PCAbstractPositionChangeCommand> EventCompleted;

		/// <summary>A command reads as true while it exists.</summary>
		public static implicit operator bool(PCAbstractPositionChangeCommand command) => command != null;
	}
}
