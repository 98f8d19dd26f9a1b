using UnityEngine;
using VM;

namespace PC.Logistics
{
	/// <summary>A job for the city's workers and carriers: where it comes from, its route and who does it.</summary>
	public class PCLogisticRequest : VMSerializableScriptableObject
	{
		public ELogisticRequestState State;
		public PCLogisticRequestExecutor Executor;
		public PCLogisticPath LogisticPath;
		[SerializeField] PCLogisticRequestProvider Provider;

		public PCLogisticRequestProvider GetProvider() => Provider;
	}
}
