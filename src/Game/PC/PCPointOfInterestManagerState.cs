using System;
using System.Collections.Generic;
using System.Linq;

namespace PC
{
	/// <summary>The points of interest manager's state: every point of interest of the map.</summary>
	[Serializable]
	public class PCPointOfInterestManagerState
	{
		public List<PCPointOfInterestInstance> PointsOfInterest = new List<PCPointOfInterestInstance>();

		public int DiscoveredPointsOfInterestCount => PointsOfInterest.Count(point => point.CurrentState != PCPointOfInterestInstance.State.Undiscovered);
	}
}
