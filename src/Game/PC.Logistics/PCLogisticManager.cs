namespace PC.Logistics
{
	/// <summary>The city's logistics: the priorities of its jobs and their top ranks.</summary>
	public class PCLogisticManager : PCManagerWithState<PCLogisticManagerState>
	{
		void OnEnable()
		{
			foreach (var priority in State.Priorities) priority.LogisticManager = this;
		}
	}
}
