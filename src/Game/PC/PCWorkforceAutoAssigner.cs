using System;

namespace PC
{
	/// <summary>Whether a district moves its workers between workplaces by itself.</summary>
	[Serializable]
	public class PCWorkforceAutoAssigner
	{
		public bool Enabled;
	}
}
