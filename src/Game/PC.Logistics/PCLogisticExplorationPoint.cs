namespace PC.Logistics
{
	/// <summary>A flagged place to explore, with the priority of its exploring.</summary>
	public class PCLogisticExplorationPoint : PCLogisticPoint
	{
		public PCLogisticPriority LogisticPriority;
	}
}
