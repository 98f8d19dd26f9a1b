using System;
using System.Collections.Generic;
using System.Linq;
using PC.Logistics;
using UnityEngine;
using VM;

namespace PC
{
	/// <summary>
	/// A building's local stock: its supplies (what is brought in) and heaps (what waits to be carried
	/// out). More is requested from the stocks it draws on; less goes straight to its heap.
	/// </summary>
	public class PCBuildingFunctionModuleStock : VMSerializableScriptableObject, IPCBuildingFunctionModuleStockProvider
	{
		[SerializeField] PCResourceHeapManager Heaps;
		[SerializeField] PCResourceSupplyManager Supplies;
		/// <summary>The stocks this one may draw from.</summary>
		[SerializeField] List<PCBuildingFunctionModuleStock> Providers = new List<PCBuildingFunctionModuleStock>();

		public PCResourceHeapManager HeapManager => Heaps;
		public PCResourceSupplyManager SupplyManager => Supplies;

		/// <summary>
		/// True when the stocks drawn on can give the amount and the supply has room for it; gives
		/// those stocks and what they can give together.
		/// </summary>
		public bool CanIncreaseResource(PCResource resource, int amount, out List<IPCBuildingFunctionModuleStockProvider> providers, out int available)
		{
			providers = Providers.Where(provider => provider != this && provider.GetProvidableAmount(resource) > 0)
				.Cast<IPCBuildingFunctionModuleStockProvider>().ToList();
			available = providers.Sum(provider => provider.GetProvidableAmount(resource));
			return available >= amount && FreeSupplySpace(resource) >= amount;
		}

		/// <summary>Files requests for up to the amount, as much as the providers give and the supply holds.</summary>
		public void RequestIncreaseResource(PCResource resource, int amount)
		{
			if (!CanIncreaseResource(resource, 1, out var providers, out var available))
			{
				return;
			}
			Supplies.TryGetSupplyByResource(resource, out var supply);
			int left = Math.Min(amount, Math.Min(available, FreeSupplySpace(resource)));
			foreach (var provider in providers)
			{
				int part = Math.Min(left, provider.GetProvidableAmount(resource));
				if (part <= 0) break;
				var request = ScriptableObject.CreateInstance<PCLogisticRequestResource>();
				request.Resource = resource;
				request.GoalAmount = part;
				request.State = ELogisticRequestState.Pending;
				provider.Provide(request);
				supply.AddRequest(request);
				left -= part;
			}
		}

		public bool CanDecreaseResource(PCResource resource) => Supplies.TryGetSupplyByResource(resource, out var supply) && supply.SupplyAmount > 0;

		/// <summary>Moves up to the amount from the supply to the heap, to be carried out.</summary>
		public void DecreaseResource(PCResource resource, int amount)
		{
			var heap = Heaps.GetHeapByResource(resource);
			if (!heap || !Supplies.TryGetSupplyByResource(resource, out var supply))
			{
				return;
			}
			int moved = Math.Min(amount, supply.SupplyAmount);
			supply.AddAmount(-moved);
			heap.AddAmount(moved);
		}

		public int GetProvidableAmount(PCResource resource)
		{
			var heap = Heaps.GetHeapByResource(resource);
			return heap ? heap.HeapAmount - heap.RequestedResourceAmount() : 0;
		}

		public void Provide(PCLogisticRequestResource request) => Heaps.GetHeapByResource(request.Resource).AddRequest(request);

		int FreeSupplySpace(PCResource resource) =>
			Supplies.TryGetSupplyByResource(resource, out var supply) ? supply.SupplyCapacity - supply.SupplyAmount - supply.RequestedAmount() : 0;
	}
}
