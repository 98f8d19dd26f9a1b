using System;

namespace PC
{
	/// <summary>How a district hands its citizens to workplaces.</summary>
	[Serializable]
	public class PCWorkforceDistributor
	{
		public PCWorkforceAutoAssigner WorkforceAutoAssigner = new PCWorkforceAutoAssigner();
	}
}
