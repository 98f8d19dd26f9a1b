namespace PC
{
	/// <summary>Which parts of the game are still locked to the player.</summary>
	public class PCContentLockManager : PCManagerWithState<PCContentLockManagerState>
	{
		public bool IsLockTypeActive(PCContentLockManagerState.EContentLockType type) => State.ActiveLocks.Contains(type);
	}
}
