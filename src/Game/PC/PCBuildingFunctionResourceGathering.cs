using System;
using PC.Buildings;
using UnityEngine;

namespace PC
{
	/// <summary>A running function that gathers from a group of deposits.</summary>
	public class PCBuildingFunctionResourceGathering : PCBuildingFunctionAbstract
	{
		/// <summary>The deposit group the gatherers work; tells when its heaps change.</summary>
		[Serializable]
		public class GatheringGroup
		{
			public PCDepositGroup DepositGroup;

			public event Action OnHeapStateChanged;
		}

		[SerializeField] GatheringGroup Group = new GatheringGroup();

		public GatheringGroup GatheringGroupHandler => Group;
	}
}
