using System;
using System.Collections.Generic;
using UnityEngine;

namespace PC.Logistics
{
	/// <summary>A structure's heaps and supplies as a provider of resource deliveries, with its open requests.</summary>
	public class PCResourceStructureInstanceManager : PCLogisticRequestProvider
	{
		[SerializeField] PCResourceSupplyManager Supplies;
		[SerializeField] PCResourceHeapManager Heaps;

		public event Action<PCLogisticRequestProvider> EventNonSerializedStateChanged;

		public PCResourceSupplyManager SupplyManager => Supplies;
		public PCResourceHeapManager HeapManager => Heaps;
	}
}
