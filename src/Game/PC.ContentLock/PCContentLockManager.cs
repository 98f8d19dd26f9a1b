using System;
using System.Collections.Generic;

namespace PC.ContentLock
{
	/// <summary>Which parts of the game are still locked to the player; tells who asked when a lock is lifted or set.</summary>
	public class PCContentLockManager : PCManagerWithState<PCContentLockManagerState>
	{
		readonly Dictionary<PCContentLockManagerState.EContentLockType, Action<bool>> LockChangeCallbacks = new Dictionary<PCContentLockManagerState.EContentLockType, Action<bool>>();

		public bool IsLockTypeActive(PCContentLockManagerState.EContentLockType type) => State.ActiveContentLocks.Contains(type);

		/// <summary>The callback gets whether the lock is in force each time it changes.</summary>
		public void AddLockChangeCallback(PCContentLockManagerState.EContentLockType type, Action<bool> callback)
		{
			LockChangeCallbacks.TryGetValue(type, out var callbacks);
			LockChangeCallbacks[type] = callbacks + callback;
		}

		public void RemoveLockChangeCallback(PCContentLockManagerState.EContentLockType type, Action<bool> callback)
		{
			if (LockChangeCallbacks.TryGetValue(type, out var callbacks)) LockChangeCallbacks[type] = callbacks - callback;
		}

		/// <summary>The game lifts (false) or sets (true) a lock, as play opens that part of the game.</summary>
		public void SetLockTypeActive(PCContentLockManagerState.EContentLockType type, bool active)
		{
			if (!(active ? State.ActiveContentLocks.Add(type) : State.ActiveContentLocks.Remove(type))) return;
			if (LockChangeCallbacks.TryGetValue(type, out var callbacks)) callbacks?.Invoke(active);
		}
	}
}
