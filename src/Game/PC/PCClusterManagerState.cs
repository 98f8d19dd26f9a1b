using System;
using System.Collections.Generic;

namespace PC
{
	/// <summary>The cluster manager's state: the districts; tells when one is made and when their states change.</summary>
	[Serializable]
	public class PCClusterManagerState
	{
		public List<PCCluster> Clusters = new List<PCCluster>();

		public event Action EventNonSerializedClustersStateChanged;
		public event Action<PCCluster> EventClusterCreated;
	}
}
