namespace PC.ContentLock
{
	/// <summary>The parts of the game (the tech tree...) that stay locked until play opens them.</summary>
	public class PCContentLockManager : PCManagerWithState<PCContentLockManagerState>
	{
		public bool IsLockTypeActive(PCContentLockManagerState.EContentLockType type) => State.ActiveLocks.Contains(type);
	}
}
