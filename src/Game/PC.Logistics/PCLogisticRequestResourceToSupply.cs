namespace PC.Logistics
{
	/// <summary>Carrying a resource into a building's supply.</summary>
	public class PCLogisticRequestResourceToSupply : PCLogisticRequestResource
	{
	}
}
