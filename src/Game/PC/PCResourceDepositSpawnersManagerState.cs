using System;
using System.Collections.Generic;

namespace PC
{
	/// <summary>The spawners manager's state: every deposit spawner of the map.</summary>
	[Serializable]
	public class PCResourceDepositSpawnersManagerState
	{
		public List<PCResourceDepositSpawnerInstance> Spawners = new List<PCResourceDepositSpawnerInstance>();
	}
}
