using System;

namespace PC
{
	/// <summary>The district a building stands in.</summary>
	[Serializable]
	public class PCClusterInfo
	{
		public PCCluster Cluster;
	}
}
