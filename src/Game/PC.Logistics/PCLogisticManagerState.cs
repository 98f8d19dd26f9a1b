using System;
using System.Collections.Generic;
using System.Linq;

namespace PC.Logistics
{
	/// <summary>
	/// The logistic manager's state: every job priority of the city, its kinds of road and its road
	/// network, and how many logistic actions (scavenging, exploring, approaching) run against their
	/// limit; tells when the top rank or that count changes.
	/// </summary>
	[Serializable]
	public class PCLogisticManagerState
	{
		public List<PCLogisticPriority> Priorities = new List<PCLogisticPriority>();
		public int CurrentLogisticActions;
		public int LogisticActionsLimit = 3;
		public List<PCLogisticRoad> LogisticRoads = new List<PCLogisticRoad>();
		public RegionsController RegionsController = new RegionsController();

		public event Action NonSerializedGlobalTopPriorityChangedEvent;
		public event Action NonSerializedLogisticActionsCountChangedEvent;

		public bool CanStartNewLogisticAction => CurrentLogisticActions < LogisticActionsLimit;

		/// <summary>The highest rank given; 0 while no job is ranked.</summary>
		public int TopPriorityValue => Priorities.Select(priority => priority.GetTopPriorityValue).DefaultIfEmpty(0).Max();

		public void InvokeGlobalTopPriorityChanged() => NonSerializedGlobalTopPriorityChangedEvent?.Invoke();

		public void ChangeLogisticActionsCount(int change)
		{
			CurrentLogisticActions += change;
			NonSerializedLogisticActionsCountChangedEvent?.Invoke();
		}
	}
}
