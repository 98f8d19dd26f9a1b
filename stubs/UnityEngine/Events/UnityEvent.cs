// Stand-ins for the engine's UnityEngine.Events: events that a view or the inspector wires to a listener.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	/// <summary>A listener that the inspector gives an event: a method of an object, called with the event's arguments.</summary>
	public class PersistentCall
	{
		public Object Target;
		public string MethodName;
	}

	/// <summary>The inspector's listeners (a world gives them in "PersistentCalls"), called before those added at run time.</summary>
	public abstract class UnityEventBase
	{
		[SerializeField] List<PersistentCall> PersistentCalls = new List<PersistentCall>();

		/// <summary>A new event with the inspector's listeners and none added at run time, as a copy of a prefab has.</summary>
		public UnityEventBase Copy()
		{
			var copy = (UnityEventBase)System.Activator.CreateInstance(GetType());
			copy.PersistentCalls = PersistentCalls;
			return copy;
		}

		protected void CallPersistent(params object[] arguments)
		{
			foreach (var call in PersistentCalls) call.Target.GetType().GetMethod(call.MethodName).Invoke(call.Target, arguments);
		}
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
			CallPersistent();
			foreach (var call in Calls) call();
		}
	}

	public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
	{
		public void Invoke(T0 arg0)
		{
			CallPersistent(arg0);
			foreach (var call in Calls) call(arg0);
		}
	}
}
