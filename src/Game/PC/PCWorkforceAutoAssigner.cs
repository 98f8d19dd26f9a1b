using System;

namespace PC
{
	/// <summary>Whether a district moves its workers between workplaces by itself.</summary>
	[Serializable]
	public class PCWorkforceAutoAssigner
	{
		public bool Enabled;
		/// <summary>The district may manage its workers by itself: the law allowing it is in force.</summary>
		public bool CanEnable;
	}
}
