namespace PC.Logistics
{
	/// <summary>
	/// Carrying an amount of a resource from a heap to a supply: the goal, what the carriers took
	/// (while in progress) and how far along the route they are.
	/// </summary>
	public class PCLogisticRequestResource : PCLogisticRequest
	{
		public PCResource Resource;
		public int GoalAmount;
		public int ExecutingAmount;
		public int TraveledDistance;
		public int Distance;

		public int GetRequestTraveledLogisticDistance() => TraveledDistance;

		public int GetRequestLogisticDistance() => Distance;
	}
}
