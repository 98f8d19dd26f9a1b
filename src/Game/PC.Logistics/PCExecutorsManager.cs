using System;
using VM;

namespace PC.Logistics
{
	/// <summary>The city's workers and carriers on requests; tells when one is added, set to a request or starts it.</summary>
	public class PCExecutorsManager : VMSerializableScriptableObject
	{
		public event Action<PCLogisticRequestExecutor> EventNonSerializedExecutorSet;
		public event Action<PCLogisticRequestExecutor> EventExecutorRequestStarted;
		public event Action<PCLogisticRequestExecutor> EventExecutorAdded;
	}
}
