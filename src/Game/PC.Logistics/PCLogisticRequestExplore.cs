namespace PC.Logistics
{
	/// <summary>Going out to explore a flagged place.</summary>
	public class PCLogisticRequestExplore : PCLogisticRequest
	{
		public PCLogisticExplorationPoint ExplorationPoint;
	}
}
