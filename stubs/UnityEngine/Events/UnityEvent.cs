// Stand-ins for the engine's UnityEngine.Events: events that a view or the inspector wires to a listener.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
	}

	/// <summary>The listener list that every UnityEvent keeps; Invoke calls a copy, so listeners may change it.</summary>
	public abstract class UnityEventBase<TAction> : UnityEventBase where TAction : System.Delegate
	{
		protected readonly List<TAction> Listeners = new List<TAction>();

		public void AddListener(TAction call) => Listeners.Add(call);

		public void RemoveListener(TAction call) => Listeners.RemoveAll(listener => listener.Equals(call));

		public void RemoveAllListeners() => Listeners.Clear();

		protected TAction[] Calls => Listeners.ToArray();
	}

	public class UnityEvent : UnityEventBase<UnityAction>
	{
		public void Invoke()
		{
			foreach (var call in Calls) call();
		}
	}

	public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
	{
		public void Invoke(T0 arg0)
		{
			foreach (var call in Calls) call(arg0);
		}
	}
}
