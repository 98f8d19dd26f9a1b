/*
 * Keeps one building's stock of a single resource, its capacity and the logistic requests bringing
 * more of it. Create fills the fields directly, and AddRequest and AddAmount then change them,
 * raising events unless asked not to. The supply manager listens to EventNonSerializedValueChanged
 * to pass amount changes on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PC.Logistics;
using UnityEngine;
using VM;

namespace PC
{
	/// <summary>A building's incoming stock of one resource, up to its capacity, and the requests bringing more.</summary>
	public class PCResourceSupply : VMSerializableScriptableObject
	{
		[SerializeField] PCResource SupplyResource;
		[SerializeField] int Amount;
		[SerializeField] int Capacity;
		[SerializeField] List<PCLogisticRequestResource> RequestList = new List<PCLogisticRequestResource>();

		public event Action<PCLogisticRequest> EventNonSerializedRequestAdded;
		public event Action<ELogisticRequestState> EventNonSerializedRequestStateChanged;
		public event Action EventNonSerializedAnyRequestProgress;
		public event Action EventNonSerializedValueChanged;

		public PCResource Resource => SupplyResource;

		public static PCResourceSupply Create(PCResource resource, int capacity, int amount)
		{
			// Fields are set directly with no event, so no listener hears the starting amount.
			var supply = CreateInstance<PCResourceSupply>();
			supply.SupplyResource = resource;
			supply.Capacity = capacity;
			supply.Amount = amount;
			return supply;
		}

		public int SupplyAmount => Amount;
		public int SupplyCapacity => Capacity;
		public List<PCLogisticRequestResource> Requests => RequestList;

		/// <summary>The first request that carriers are executing.</summary>
		public bool TryGetExecutingRequest(out PCLogisticRequestResource request)
		{
			// Only requests in progress count; if several are, the one added first wins.
			request = RequestList.FirstOrDefault(found => found.State == ELogisticRequestState.InProgress);
			return request != null;
		}

		/// <summary>What the open requests will still bring.</summary>
		public int RequestedAmount() => RequestList.Where(request => request.State != ELogisticRequestState.Done).Sum(request => request.GoalAmount);

		public void AddRequest(PCLogisticRequestResource request, bool raiseEvents = true)
		{
			RequestList.Add(request);
			if (raiseEvents) EventNonSerializedRequestAdded?.Invoke(request);
		}

		/// <summary>
		/// With raiseEvents false the amount changes silently, so the supply manager watching this
		/// supply raises neither of its change events.
		/// </summary>
		public void AddAmount(int amount, bool raiseEvents = true)
		{
			Amount += amount;
			if (raiseEvents) EventNonSerializedValueChanged?.Invoke();
		}
	}
}
