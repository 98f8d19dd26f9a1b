using UnityEngine;
using VM;

namespace PC.Logistics
{
	/// <summary>The route a carrier takes for a request, from its source to its destination.</summary>
	public class PCLogisticPath : VMSerializableScriptableObject
	{
		[SerializeField] PCLogisticPoint Source;
		[SerializeField] PCLogisticPoint Destination;

		public PCLogisticPoint GetSource() => Source;

		public PCLogisticPoint GetDestination() => Destination;
	}
}
