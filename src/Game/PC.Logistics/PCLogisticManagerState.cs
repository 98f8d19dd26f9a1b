using System;
using System.Collections.Generic;
using System.Linq;

namespace PC.Logistics
{
	/// <summary>The logistic manager's state: every job priority of the city, its kinds of road and its road network; tells when the top rank changes.</summary>
	[Serializable]
	public class PCLogisticManagerState
	{
		public List<PCLogisticPriority> Priorities = new List<PCLogisticPriority>();
		public List<PCLogisticRoad> LogisticRoads = new List<PCLogisticRoad>();
		public RegionsController RegionsController = new RegionsController();

		public event Action NonSerializedGlobalTopPriorityChangedEvent;

		/// <summary>The highest rank given; 0 while no job is ranked.</summary>
		public int TopPriorityValue => Priorities.Select(priority => priority.GetTopPriorityValue).DefaultIfEmpty(0).Max();

		public void InvokeGlobalTopPriorityChanged() => NonSerializedGlobalTopPriorityChangedEvent?.Invoke();
	}
}
