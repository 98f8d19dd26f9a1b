using System;
using System.Collections.Generic;

namespace PC
{
	/// <summary>The cluster manager's state: the districts; tells when one is created or removed, or the districts change.</summary>
	[Serializable]
	public class PCClusterManagerState
	{
		public List<PCCluster> Clusters = new List<PCCluster>();

		public event Action EventNonSerializedClustersStateChanged;
		public event Action<PCCluster> EventClusterCreated;
		public event Action<PCCluster> EventClusterRemoved;

		internal void InvokeClusterCreated(PCCluster cluster)
		{
			EventClusterCreated?.Invoke(cluster);
			EventNonSerializedClustersStateChanged?.Invoke();
		}

		internal void InvokeClusterRemoved(PCCluster cluster)
		{
			EventClusterRemoved?.Invoke(cluster);
			EventNonSerializedClustersStateChanged?.Invoke();
		}

		/// <summary>A state reads as true while it exists.</summary>
		public static implicit operator bool(PCClusterManagerState state) => state != null;
	}
}
