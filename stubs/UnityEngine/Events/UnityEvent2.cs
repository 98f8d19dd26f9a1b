// Stand-in for the engine's two-argument UnityEvent<T0, T1> and its UnityAction<T0, T1>.
namespace UnityEngine.Events
{
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public class UnityEvent<T0, T1> : UnityEventBase<UnityAction<T0, T1>>
	{
		public void Invoke(T0 arg0, T1 arg1)
		{
			CallPersistent(arg0, arg1);
			foreach (var call in Calls) call(arg0, arg1);
		}
	}
}
