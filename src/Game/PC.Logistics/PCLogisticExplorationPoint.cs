using System.Linq;

namespace PC.Logistics
{
	/// <summary>
	/// A flagged place to explore, with the priority of its exploring and the provider of its requests;
	/// the flag can be taken down until an explorer sets out.
	/// </summary>
	public class PCLogisticExplorationPoint : PCLogisticPoint
	{
		public PCLogisticPriority LogisticPriority;
		public PCLogisticRequestProvider RequestProvider;

		public bool CanBeCanceled => RequestProvider.Requests.Any() && RequestProvider.Requests.All(request => request.State == ELogisticRequestState.Pending);

		/// <summary>Takes the flag down: its requests end.</summary>
		public void Cancel()
		{
			foreach (var request in RequestProvider.Requests.ToList()) request.Dispose();
		}
	}
}
