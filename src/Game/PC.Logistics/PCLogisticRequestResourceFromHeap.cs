namespace PC.Logistics
{
	/// <summary>Carrying a resource away from a building's heap.</summary>
	public class PCLogisticRequestResourceFromHeap : PCLogisticRequestResource
	{
	}
}
