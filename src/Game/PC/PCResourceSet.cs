using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VM;
using Zenject;

namespace PC
{
	/// <summary>An amount per resource: a cost, a collection, a deposit's content, a pick to throw away.</summary>
	public class PCResourceSet : VMSerializableScriptableObject
	{
		/// <summary>Makes new, empty sets.</summary>
		public class Factory : PlaceholderFactory<PCResourceSet>
		{
		}

		[SerializeField] Dictionary<PCResource, int> Values = new Dictionary<PCResource, int>();

		/// <summary>Given to sets made by the factory, which add resources by id.</summary>
		[InjectOptional] PCResourceManager ResourceManager;

		public event Action<PCResource> EventNonSerializedResourceRemoved;
		/// <summary>A resource's amount changed, by the given change.</summary>
		public event Action<PCResource, int> EventResourceValueChanged;

		public Dictionary<PCResource, int> ValueByResource => Values;

		public Dictionary<PCResource, int> GetValueByResourceData() => Values;

		/// <summary>The amount of the resource; 0 when the set has none.</summary>
		public int TryGetResourceValue(PCResource resource) => Values.TryGetValue(resource, out var value) ? value : 0;

		/// <summary>Adds amount × multiplier, rounded, to the resource's amount.</summary>
		public void AddResource(PCResource resource, int amount, float multiplier = 1f)
		{
			AddResource(resource, amount, multiplier, true);
		}

		/// <summary>Adds the amount to the resource of that id.</summary>
		public void AddResource(string resourceId, int amount) => AddResource(ResourceManager.GetResource(resourceId), amount);

		/// <summary>Lists the resource with the marker amount of its kind (an actor to meet...).</summary>
		public void AddResource(PCResource resource, ResourceCheckType checkType) => AddResource(resource, (int)checkType);

		/// <summary>Adds every amount of the other set, times the multiplier; raiseEvents false adds quietly.</summary>
		public void AddFromAnother(PCResourceSet other, float multiplier = 1f, bool raiseEvents = true)
		{
			foreach (var entry in other.Values.ToList())
			{
				AddResource(entry.Key, entry.Value, multiplier, raiseEvents);
			}
		}

		/// <summary>Adds every amount of the table.</summary>
		public void AddFromAnother(IDictionary<PCResource, int> values)
		{
			foreach (var entry in values) AddResource(entry.Key, entry.Value);
		}

		/// <summary>Takes every amount of the other set away.</summary>
		public void SubFromAnother(PCResourceSet other)
		{
			foreach (var entry in other.Values.ToList()) AddResource(entry.Key, -entry.Value);
		}

		void AddResource(PCResource resource, int amount, float multiplier, bool raiseEvents)
		{
			int change = (int)Mathf.Round(amount * multiplier);
			Values[resource] = TryGetResourceValue(resource) + change;
			if (raiseEvents)
			{
				EventResourceValueChanged?.Invoke(resource, change);
			}
		}

		void RemoveResource(PCResource resource)
		{
			if (Values.Remove(resource))
			{
				EventNonSerializedResourceRemoved?.Invoke(resource);
			}
		}

		public void ClearSet()
		{
			foreach (var resource in Values.Keys.ToList()) RemoveResource(resource);
		}

		/// <summary>Drops the resources with an amount of 0.</summary>
		public void RemoveAllEmpty()
		{
			foreach (var resource in Values.Where(entry => entry.Value == 0).Select(entry => entry.Key).ToList()) RemoveResource(resource);
		}

		/// <summary>Drops the resources that count people.</summary>
		public void RemoveAllHuman()
		{
			foreach (var resource in Values.Keys.Where(resource => resource.IsHumanTypeResource()).ToList()) RemoveResource(resource);
		}

		public bool ContainsResource(PCResource resource) => Values.ContainsKey(resource);

		/// <summary>True when the set holds nothing: no resource, or none above 0.</summary>
		public bool IsEmptyOrHasEmptyResources() => Values.Values.All(value => value <= 0);

		public bool HasAnyHumans() => Values.Any(entry => entry.Key.IsHumanTypeResource() && entry.Value > 0);

		public bool IsEmpty() => Values.Count == 0;

		public PCResource[] GetResourcesArray() => Values.Keys.ToArray();

		public bool HasAnyResourceCommonWith(PCResourceSet other) => Values.Keys.Any(other.Values.ContainsKey);

		/// <summary>The set as a log line reads it: "[Wood 5, Food 2]".</summary>
		public override string ToString() => "[" + string.Join(", ", Values.Select(entry => entry.Key.GetId() + " " + entry.Value)) + "]";
	}
}
