namespace PC.Logistics
{
	/// <summary>Where a logistic request stands: waiting for a carrier, carried, or done.</summary>
	public enum ELogisticRequestState
	{
		Pending,
		InProgress,
		Done
	}
}
