using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VM;

namespace PC
{
	/// <summary>A building's supplies, one a resource, and how far they cover a material set.</summary>
	public class PCResourceSupplyManager : VMSerializableScriptableObject
	{
		[SerializeField] List<PCResourceSupply> SupplyList = new List<PCResourceSupply>();

		public event Action<PCResourceSupplyManager> EventSupplyResourcesChanged;
		public event Action<PCResourceSupplyManager> EventNonSerializedSuppliesListChanged;
		public event Action EventSupplyResourcesUsed;

		public List<PCResourceSupply> Supplies => SupplyList;

		void OnEnable()
		{
			foreach (var supply in SupplyList) supply.EventNonSerializedValueChanged += OnSupplyChanged;
		}

		void OnDisable()
		{
			foreach (var supply in SupplyList) supply.EventNonSerializedValueChanged -= OnSupplyChanged;
		}

		void OnSupplyChanged() => EventSupplyResourcesChanged?.Invoke(this);

		public bool TryGetSupplyByResource(PCResource resource, out PCResourceSupply supply)
		{
			supply = SupplyList.FirstOrDefault(found => found.Resource == resource);
			return supply;
		}

		/// <summary>The share of the materials that the supplies hold, each counted up to its need; 1 for no materials.</summary>
		public float GetSupplyFullfillAsPercentage(PCResourceSet materials)
		{
			int needed = materials.ValueByResource.Values.Sum();
			if (needed == 0)
			{
				return 1f;
			}
			int held = materials.ValueByResource.Sum(material =>
				TryGetSupplyByResource(material.Key, out var supply) ? Math.Min(supply.SupplyAmount, material.Value) : 0);
			return (float)held / needed;
		}
	}
}
