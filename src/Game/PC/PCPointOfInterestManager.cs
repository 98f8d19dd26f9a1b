using System;
using System.Linq;

namespace PC
{
	/// <summary>The map's points of interest, which the radio tower finds one at a time.</summary>
	public class PCPointOfInterestManager : PCManagerWithState<PCPointOfInterestManagerState>
	{
		/// <summary>The first undiscovered point that the search matches, now discovered; null when none is left.</summary>
		public PCPointOfInterestInstance DiscoverPointOfInterest(Func<PCPointOfInterestInstance, bool> matches)
		{
			var point = State.PointsOfInterest.FirstOrDefault(found => found.CurrentState == PCPointOfInterestInstance.State.Undiscovered && matches(found));
			if (point) point.SetState(PCPointOfInterestInstance.State.DeliveringCommonResources);
			return point;
		}
	}
}
