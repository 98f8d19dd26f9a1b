using System;
using System.Collections.Generic;
using System.Linq;
using PC.Logistics;
using UnityEngine;
using VM;
using Zenject;

namespace PC
{
	/// <summary>
	/// A building's local stock: its supplies (what is brought in) and heaps (what waits to be carried
	/// out). More is requested from the stocks it draws on; less goes straight to its heap. Its day
	/// rations are the person-days its supplies feed, a day ration being the city's ration per person.
	/// </summary>
	public class PCBuildingFunctionModuleStock : VMSerializableScriptableObject, IPCBuildingFunctionModuleStockProvider
	{
		[SerializeField] PCResourceHeapManager Heaps;
		[SerializeField] PCResourceSupplyManager Supplies;
		/// <summary>The stocks this one may draw from.</summary>
		[SerializeField] List<PCBuildingFunctionModuleStock> Providers = new List<PCBuildingFunctionModuleStock>();

		[Inject] PCResourceManager ResourceManager;
		[Inject] PCResourceDepositManager DepositManager;

		public PCResourceHeapManager HeapManager => Heaps;
		public PCResourceSupplyManager SupplyManager => Supplies;

		PCResourceSet DayRation => ResourceManager.GetState().DayRation;

		/// <summary>How many day rations the supplies hold: the fewest that any ration resource covers.</summary>
		public int DayRations => DayRation.ValueByResource.Where(ration => ration.Value > 0)
			.Select(ration => Supplies.TryGetSupplyByResource(ration.Key, out var supply) ? supply.SupplyAmount / ration.Value : 0).DefaultIfEmpty(0).Min();

		/// <summary>True when a stock drawn on holds any ration resource.</summary>
		public bool HasAnyRationsSource => DayRation.ValueByResource.Keys.Any(resource => Providers.Any(provider => provider != this && provider.GetProvidableAmount(resource) > 0));

		public bool HasSpaceForDayRations(int days) => DayRation.ValueByResource.All(ration => FreeSupplySpace(ration.Key) >= ration.Value * days);

		/// <summary>Requests the ration resources of that many day rations.</summary>
		public void RequestDayRations(int days)
		{
			foreach (var ration in DayRation.ValueByResource) RequestIncreaseResource(ration.Key, ration.Value * days);
		}

		/// <summary>Throws the resources out of the supplies: they lie on the map as a new derelict to scavenge.</summary>
		public void CreateResourceDerelict(PCResourceSet resources)
		{
			var thrown = CreateInstance<PCResourceSet>();
			foreach (var resource in resources.ValueByResource)
			{
				if (!Supplies.TryGetSupplyByResource(resource.Key, out var supply)) continue;
				int amount = Math.Min(resource.Value, supply.SupplyAmount);
				supply.AddAmount(-amount);
				thrown.AddResource(resource.Key, amount);
			}
			DepositManager.GetState().DepositStructures.Add(PCStructureInstance.CreateDerelictOfResources(thrown));
		}

		/// <summary>
		/// True when the stocks drawn on can give the amount and (unless told not to check) the supply has
		/// room for it; gives those stocks and what they can give together.
		/// </summary>
		public bool CanIncreaseResource(PCResource resource, int amount, out List<IPCBuildingFunctionModuleStockProvider> providers, out int available,
			bool checkSupplySpace = true)
		{
			providers = Providers.Where(provider => provider != this && provider.GetProvidableAmount(resource) > 0)
				.Cast<IPCBuildingFunctionModuleStockProvider>().ToList();
			available = providers.Sum(provider => provider.GetProvidableAmount(resource));
			return available >= amount && (!checkSupplySpace || FreeSupplySpace(resource) >= amount);
		}

		/// <summary>
		/// Files requests for up to the amount, as much as the providers give and the supply holds; quietly
		/// (the supply not telling of them) when raiseEvents is false.
		/// </summary>
		public void RequestIncreaseResource(PCResource resource, int amount, bool raiseEvents = true)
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
				supply.AddRequest(request, raiseEvents);
				left -= part;
			}
		}

		public bool CanDecreaseResource(PCResource resource) => Supplies.TryGetSupplyByResource(resource, out var supply) && supply.SupplyAmount > 0;

		/// <summary>Moves up to the amount from the supply to the heap, to be carried out; quietly when raiseEvents is false.</summary>
		public void DecreaseResource(PCResource resource, int amount, bool raiseEvents = true)
		{
			var heap = Heaps.GetHeapByResource(resource);
			if (!heap || !Supplies.TryGetSupplyByResource(resource, out var supply))
			{
				return;
			}
			int moved = Math.Min(amount, supply.SupplyAmount);
			supply.AddAmount(-moved, raiseEvents);
			heap.AddAmount(moved, raiseEvents);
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
