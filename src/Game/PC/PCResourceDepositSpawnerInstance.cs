namespace PC
{
	/// <summary>A deposit spawner placed on the map.</summary>
	public class PCResourceDepositSpawnerInstance : PCResourceDepositSpawner
	{
	}
}
