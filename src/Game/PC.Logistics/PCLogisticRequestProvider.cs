using VM;

namespace PC.Logistics
{
	/// <summary>What a request comes from: a stockpile, a derelict, a deposit, a place to explore.</summary>
	public class PCLogisticRequestProvider : VMSerializableScriptableObject
	{
		public PCLogisticPoint LogisticPoint;
	}
}
