using System;

namespace PC.Positions
{
	/// <summary>Where a citizen is going: its way under way or last taken.</summary>
	[Serializable]
	public class PCCitizenPositionManager
	{
		public PCAbstractPositionChangeCommand PositionChangeCommand = new PCAbstractPositionChangeCommand();

		/// <summary>A manager reads as true while it exists.</summary>
		public static implicit operator bool(PCCitizenPositionManager manager) => manager != null;
	}
}
