namespace PC
{
	/// <summary>The map's deposit spawners.</summary>
	public class PCResourceDepositSpawnersManager : PCManagerWithState<PCResourceDepositSpawnersManagerState>
	{
	}
}
