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
		/// <summary>Raised with the resource whose supply changed.</summary>
		public event Action<PCResource> EventSupplyResourceChanged;

		readonly Dictionary<PCResourceSupply, Action> SupplyHandlers = new Dictionary<PCResourceSupply, Action>();

		public List<PCResourceSupply> Supplies => SupplyList;

		void OnEnable()
		{
			foreach (var supply in SupplyList)
			{
				supply.EventNonSerializedValueChanged += OnSupplyChanged;
				SupplyHandlers[supply] = () => EventSupplyResourceChanged?.Invoke(supply.Resource);
				supply.EventNonSerializedValueChanged += SupplyHandlers[supply];
			}
		}

		void OnDisable()
		{
			foreach (var supply in SupplyList) supply.EventNonSerializedValueChanged -= OnSupplyChanged;
			foreach (var handler in SupplyHandlers) handler.Key.EventNonSerializedValueChanged -= handler.Value;
			SupplyHandlers.Clear();
		}

		void OnSupplyChanged() => EventSupplyResourcesChanged?.Invoke(this);

		public bool TryGetSupplyByResource(PCResource resource, out PCResourceSupply supply)
		{
			supply = SupplyList.FirstOrDefault(found => found.Resource == resource);
			return supply;
		}

		/// <summary>True when the supplies hold every material in full; a missing set needs nothing.</summary>
		public bool ContainsResources(PCResourceSet materials) => !materials || materials.ValueByResource.All(material =>
			TryGetSupplyByResource(material.Key, out var supply) && supply.SupplyAmount >= material.Value);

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
