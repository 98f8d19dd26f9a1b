using System;

namespace PC.Logistics
{
	/// <summary>A job for the city's carriers.</summary>
	[Serializable]
	public class PCLogisticRequest
	{
		public ELogisticRequestState State;
	}
}
