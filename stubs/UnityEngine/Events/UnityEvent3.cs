// Stand-in for the engine's three-argument UnityEvent<T0, T1, T2> and its UnityAction<T0, T1, T2>.
namespace UnityEngine.Events
{
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

	public class UnityEvent<T0, T1, T2> : UnityEventBase<UnityAction<T0, T1, T2>>
	{
		public void Invoke(T0 arg0, T1 arg1, T2 arg2)
		{
			CallPersistent(arg0, arg1, arg2);
			foreach (var call in Calls) call(arg0, arg1, arg2);
		}
	}
}
