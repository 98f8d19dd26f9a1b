using UnityEngine;
using VM;

namespace PC
{
	/// <summary>
	/// A game manager whose data lives in one serialized state object, read through GetState().
	/// </summary>
	public abstract class PCManagerWithState<TState> : VMSerializableScriptableObject where TState : class, new()
	{
		[SerializeField] protected TState State = new TState();

		public TState GetState() => State;
	}
}
