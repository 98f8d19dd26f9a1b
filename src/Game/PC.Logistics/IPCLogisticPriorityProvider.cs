namespace PC.Logistics
{
	/// <summary>Something whose jobs have a priority: a building, a construction or deconstruction.</summary>
	public interface IPCLogisticPriorityProvider
	{
		PCLogisticPriority LogisticPriority { get; }
	}
}
