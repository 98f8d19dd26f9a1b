using System;
using UnityEngine;
using VM;

namespace PC.Logistics
{
	/// <summary>A job for the city's workers and carriers: where it comes from, its route and who does it; tells when it changes state or is disposed of.</summary>
	public class PCLogisticRequest : VMSerializableScriptableObject
	{
		public ELogisticRequestState State;
		public PCLogisticRequestExecutor Executor;
		public PCLogisticPath LogisticPath;
		[SerializeField] PCLogisticRequestProvider Provider;

		public event Action EventRequestStateChanged;
		public event Action<PCLogisticRequest> EventRequestDisposed;

		public PCLogisticRequestProvider GetProvider() => Provider;

		public void SetProvider(PCLogisticRequestProvider provider) => Provider = provider;

		public void SetState(ELogisticRequestState state)
		{
			State = state;
			EventRequestStateChanged?.Invoke();
		}

		/// <summary>The request ends: it is done, and tells whoever follows it.</summary>
		public void Dispose()
		{
			SetState(ELogisticRequestState.Done);
			EventRequestDisposed?.Invoke(this);
		}
	}
}
