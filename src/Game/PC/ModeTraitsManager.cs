using System;

namespace PC
{
	/// <summary>What the traits on a building mode change: the unskilled worker slots they add or take.</summary>
	[Serializable]
	public class ModeTraitsManager
	{
		public int UnskilledWorkSlotsModifier;

		/// <summary>A manager reads as true while it exists.</summary>
		public static implicit operator bool(ModeTraitsManager manager) => manager != null;
	}
}
