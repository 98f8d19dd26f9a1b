using System;
using System.Collections.Generic;
using System.Linq;
using PC.Logistics;
using UnityEngine;
using VM;

namespace PC
{
	/// <summary>
	/// A building's outgoing stock of one resource, up to its capacity (0: none), and the open requests
	/// that will carry some of it away.
	/// </summary>
	public class PCResourceHeap : VMSerializableScriptableObject
	{
		[SerializeField] PCResource HeapResource;
		[SerializeField] int Amount;
		[SerializeField] int Capacity;
		[SerializeField] bool ProductionResource;
		[SerializeField] List<PCLogisticRequestResource> Requests = new List<PCLogisticRequestResource>();

		public event Action EventNonSerializedValueChanged;

		public PCResource Resource => HeapResource;
		public int HeapAmount => Amount;
		public bool IsProductionResource => ProductionResource;

		public int GetCapacity() => Capacity;

		/// <summary>A heap of the same resource and capacity, empty, for a new building.</summary>
		public PCResourceHeap CopyEmpty()
		{
			var copy = CreateInstance<PCResourceHeap>();
			copy.HeapResource = HeapResource;
			copy.Capacity = Capacity;
			copy.ProductionResource = ProductionResource;
			return copy;
		}

		public bool GetIsProductionResource() => ProductionResource;

		public bool IsAnyRequestInProgress() => Requests.Any(request => request.State != ELogisticRequestState.Done);

		/// <summary>What the open requests will take from the heap.</summary>
		public int RequestedResourceAmount() => Requests.Where(request => request.State != ELogisticRequestState.Done).Sum(request => request.GoalAmount);

		public void AddRequest(PCLogisticRequestResource request)
		{
			Requests.Add(request);
			EventNonSerializedValueChanged?.Invoke();
		}

		public void AddAmount(int amount, bool raiseEvents = true)
		{
			Amount += amount;
			if (raiseEvents) EventNonSerializedValueChanged?.Invoke();
		}
	}
}
