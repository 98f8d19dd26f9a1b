using System;
using System.Collections.Generic;

namespace PC
{
	/// <summary>The cluster manager's state: the districts.</summary>
	[Serializable]
	public class PCClusterManagerState
	{
		public List<PCCluster> Clusters = new List<PCCluster>();
	}
}
