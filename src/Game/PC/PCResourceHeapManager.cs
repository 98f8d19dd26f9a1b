using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VM;

namespace PC
{
	/// <summary>A building's heaps, one a resource; tells when any of them changes.</summary>
	public class PCResourceHeapManager : VMSerializableScriptableObject
	{
		[SerializeField] List<PCResourceHeap> HeapList = new List<PCResourceHeap>();

		public event Action<PCResourceHeapManager> EventAnyHeapResourceChanged;

		public List<PCResourceHeap> Heaps => HeapList;

		void OnEnable()
		{
			foreach (var heap in HeapList) heap.EventNonSerializedValueChanged += OnHeapChanged;
		}

		void OnDisable()
		{
			foreach (var heap in HeapList) heap.EventNonSerializedValueChanged -= OnHeapChanged;
		}

		void OnHeapChanged() => EventAnyHeapResourceChanged?.Invoke(this);

		public bool IsEmpty() => HeapList.All(heap => heap.HeapAmount == 0);

		public PCResourceHeap GetHeapByResource(PCResource resource) => HeapList.FirstOrDefault(heap => heap.Resource == resource);
	}
}
