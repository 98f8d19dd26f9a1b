/*
 * Keeps one building's heaps and relays each heap's change as two events: one naming this manager,
 * one naming the changed heap's resource. Enabling subscribes to each listed heap, and disabling
 * removes exactly those subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VM;

namespace PC
{
	/// <summary>A building's heaps, one a resource; tells when any of them changes, and of which resource.</summary>
	public class PCResourceHeapManager : VMSerializableScriptableObject
	{
		[SerializeField] List<PCResourceHeap> HeapList = new List<PCResourceHeap>();

		/// <summary>
		/// The exact delegate added to each heap, kept so OnDisable can remove it; a new lambda
		/// would not match on unsubscribe.
		/// </summary>
		readonly Dictionary<PCResourceHeap, Action> Watchers = new Dictionary<PCResourceHeap, Action>();

		public event Action<PCResourceHeapManager> EventAnyHeapResourceChanged;
		public event Action<PCResource> EventNonSerializedHeapResourceChanged;

		public List<PCResourceHeap> Heaps => HeapList;

		void OnEnable()
		{
			// Skipping heaps already in Watchers stops a heap being subscribed twice when OnEnable
			// runs again.
			foreach (var heap in HeapList.Where(heap => !Watchers.ContainsKey(heap)))
			{
				Action watcher = () => OnHeapChanged(heap);
				Watchers[heap] = watcher;
				heap.EventNonSerializedValueChanged += watcher;
			}
		}

		void OnDisable()
		{
			foreach (var watcher in Watchers) watcher.Key.EventNonSerializedValueChanged -= watcher.Value;
			Watchers.Clear();
		}

		void OnHeapChanged(PCResourceHeap heap)
		{
			EventAnyHeapResourceChanged?.Invoke(this);
			EventNonSerializedHeapResourceChanged?.Invoke(heap.Resource);
		}

		/// <summary>Heaps of the same resources and capacities, empty, for a new building.</summary>
		public PCResourceHeapManager CopyEmpty()
		{
			var copy = CreateInstance<PCResourceHeapManager>();
			copy.HeapList = HeapList.Select(heap => heap.CopyEmpty()).ToList();
			// Called directly because HeapList is filled only after CreateInstance, so the enable
			// run by that call found an empty list.
			copy.OnEnable();
			return copy;
		}

		/// <summary>
		/// True for a manager with no heaps.
		/// </summary>
		public bool IsEmpty() => HeapList.All(heap => heap.HeapAmount == 0);

		public PCResourceHeap GetHeapByResource(PCResource resource) => HeapList.FirstOrDefault(heap => heap.Resource == resource);
	}
}
