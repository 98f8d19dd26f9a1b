using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VM;

namespace PC
{
	/// <summary>A building's supplies, one a resource, and how far they cover a material set; tells when a supply changes or one is added.</summary>
	public class PCResourceSupplyManager : VMSerializableScriptableObject
	{
		[SerializeField] List<PCResourceSupply> SupplyList = new List<PCResourceSupply>();

		readonly Dictionary<PCResourceSupply, Action> Watchers = new Dictionary<PCResourceSupply, Action>();

		public event Action<PCResourceSupplyManager> EventSupplyResourcesChanged;
		public event Action<PCResourceSupplyManager> EventNonSerializedSuppliesListChanged;
		public event Action EventSupplyResourcesUsed;
		public event Action<PCResource> EventSupplyResourceChanged;
		public event Action<PCResource> EventSupplyResourcesAdded;

		public List<PCResourceSupply> Supplies => SupplyList;

		void OnEnable()
		{
			foreach (var supply in SupplyList) Watch(supply);
		}

		void OnDisable()
		{
			foreach (var watcher in Watchers) watcher.Key.EventNonSerializedValueChanged -= watcher.Value;
			Watchers.Clear();
		}

		void Watch(PCResourceSupply supply)
		{
			if (Watchers.ContainsKey(supply)) return;
			Action watcher = () => OnSupplyChanged(supply);
			Watchers[supply] = watcher;
			supply.EventNonSerializedValueChanged += watcher;
		}

		void OnSupplyChanged(PCResourceSupply supply)
		{
			EventSupplyResourcesChanged?.Invoke(this);
			EventSupplyResourceChanged?.Invoke(supply.Resource);
		}

		/// <summary>Supplies of the same resources and capacities, empty, for a new building.</summary>
		public PCResourceSupplyManager CopyEmpty()
		{
			var copy = CreateInstance<PCResourceSupplyManager>();
			foreach (var supply in SupplyList) copy.AddSupply(supply.Resource, supply.SupplyCapacity, false, false);
			return copy;
		}

		public bool TryGetSupplyByResource(PCResource resource, out PCResourceSupply supply)
		{
			supply = SupplyList.FirstOrDefault(found => found.Resource == resource);
			return supply;
		}

		/// <summary>Adds a supply of the resource, full or empty, telling of it when raiseEvents is true.</summary>
		public void AddSupply(PCResource resource, int capacity, bool raiseEvents, bool startFull)
		{
			var supply = PCResourceSupply.Create(resource, capacity, startFull ? capacity : 0);
			SupplyList.Add(supply);
			Watch(supply);
			if (!raiseEvents) return;
			EventNonSerializedSuppliesListChanged?.Invoke(this);
			EventSupplyResourcesAdded?.Invoke(resource);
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
