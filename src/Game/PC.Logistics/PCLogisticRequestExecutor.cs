using VM;

namespace PC.Logistics
{
	/// <summary>A worker or carrier doing a request, sent from a storage.</summary>
	public class PCLogisticRequestExecutor : VMSerializableScriptableObject
	{
		public PCLogisticRequestReceiver ExecutorBase;
	}
}
