using System;

namespace PC.Logistics
{
	/// <summary>The explore requests manager's state: how far from a storage, in tiles, its explorers go.</summary>
	[Serializable]
	public class PCExploreRequestsManagerState
	{
		public int ExplorationRange = 10;
	}
}
