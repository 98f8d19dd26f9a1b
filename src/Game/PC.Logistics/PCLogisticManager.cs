using System.Linq;
using UnityEngine;

namespace PC.Logistics
{
	/// <summary>The city's logistics: the priorities of its jobs and their top ranks, its kinds of road and the road being laid.</summary>
	public class PCLogisticManager : PCManagerWithState<PCLogisticManagerState>
	{
		[SerializeField] PCLogisticRoadAsset DefaultRoadAsset;

		/// <summary>The kind of road the player is laying; none outside road mode.</summary>
		public PCLogisticRoad ChosenLogisticRoadToBuild { get; set; }

		/// <summary>The kind of road the roads tool starts with.</summary>
		public PCLogisticRoadAsset DefaultLogisticRoadAsset => DefaultRoadAsset;

		public bool TryGetLogisticRoad(string id, out PCLogisticRoad road)
		{
			road = State.LogisticRoads.FirstOrDefault(found => found.GetId() == id);
			return road;
		}

		void OnEnable()
		{
			foreach (var priority in State.Priorities) priority.LogisticManager = this;
		}

		/// <summary>A priority of the game joins the city's: linked to the manager and counted among the ranks.</summary>
		public void Register(PCLogisticPriority priority)
		{
			priority.LogisticManager = this;
			if (!State.Priorities.Contains(priority)) State.Priorities.Add(priority);
		}
	}
}
