using System;

namespace PC
{
	/// <summary>How a district hands its citizens to workplaces.</summary>
	[Serializable]
	public class PCWorkforceDistributor
	{
		public PCWorkforceAutoAssigner WorkforceAutoAssigner = new PCWorkforceAutoAssigner();

		/// <summary>A distributor reads as true while it exists.</summary>
		public static implicit operator bool(PCWorkforceDistributor distributor) => distributor != null;
	}
}
