using System;

namespace PC
{
	/// <summary>The district a building stands in.</summary>
	[Serializable]
	public class PCClusterInfo
	{
		public PCCluster Cluster;

		/// <summary>An info reads as true while it exists.</summary>
		public static implicit operator bool(PCClusterInfo info) => info != null;
	}
}
