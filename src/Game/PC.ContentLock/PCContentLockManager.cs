using System;
using System.Collections.Generic;

namespace PC.ContentLock
{
	/// <summary>Which parts of the game are still locked to the player.</summary>
	public class PCContentLockManager : PCManagerWithState<PCContentLockManagerState>
	{
		/// <summary>Who waits for each lock to change (true: now in force).</summary>
		readonly Dictionary<PCContentLockManagerState.EContentLockType, Action<bool>> LockChangeCallbacks = new Dictionary<PCContentLockManagerState.EContentLockType, Action<bool>>();

		public bool IsLockTypeActive(PCContentLockManagerState.EContentLockType type) => State.ActiveLocks.Contains(type);

		public void AddLockChangeCallback(PCContentLockManagerState.EContentLockType type, Action<bool> callback) =>
			LockChangeCallbacks[type] = LockChangeCallbacks.TryGetValue(type, out var callbacks) ? callbacks + callback : callback;

		public void RemoveLockChangeCallback(PCContentLockManagerState.EContentLockType type, Action<bool> callback)
		{
			if (LockChangeCallbacks.TryGetValue(type, out var callbacks)) LockChangeCallbacks[type] = callbacks - callback;
		}
	}
}
