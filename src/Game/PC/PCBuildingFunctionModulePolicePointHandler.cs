using UnityEngine;
using VM;

namespace PC
{
	/// <summary>A police point's work against its district's crime: the district and how much it takes off its crime.</summary>
	public class PCBuildingFunctionModulePolicePointHandler : VMSerializableScriptableObject
	{
		public PCCluster Cluster;
		/// <summary>What the point changes its district's crime by a day (below 0: it lowers it).</summary>
		[field: SerializeField] public int CurrentPoliceEfficiency { get; private set; }
	}
}
