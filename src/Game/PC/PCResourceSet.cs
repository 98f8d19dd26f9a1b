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

		public event Action<PCResource> EventNonSerializedResourceRemoved;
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

		/// <summary>Adds every amount of the other set, times the multiplier; raiseEvents false adds quietly.</summary>
		public void AddFromAnother(PCResourceSet other, float multiplier, bool raiseEvents)
		{
			foreach (var entry in other.Values.ToList())
			{
				AddResource(entry.Key, entry.Value, multiplier, raiseEvents);
			}
		}

		void AddResource(PCResource resource, int amount, float multiplier, bool raiseEvents)
		{
			Values[resource] = TryGetResourceValue(resource) + (int)Mathf.Round(amount * multiplier);
			if (raiseEvents)
			{
				EventResourceValueChanged?.Invoke(resource, Values[resource]);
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

		public bool ContainsResource(PCResource resource) => Values.ContainsKey(resource);

		public bool IsEmpty() => Values.Count == 0;

		/// <summary>True when the set holds nothing: no resource, or none above 0.</summary>
		public bool IsEmptyOrHasEmptyResources() => Values.Values.All(value => value <= 0);

		public bool HasAnyResourceCommonWith(PCResourceSet other) => Values.Keys.Any(other.Values.ContainsKey);

		/// <summary>The set as a log line reads it: "[Wood 5, Food 2]".</summary>
		public override string ToString() => "[" + string.Join(", ", Values.Select(entry => entry.Key.GetId() + " " + entry.Value)) + "]";
	}
}
