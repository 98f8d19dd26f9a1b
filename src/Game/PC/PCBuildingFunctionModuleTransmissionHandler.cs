using System;
using System.Linq;
using PC.Citizens;
using PC.TerrainGrid;
using UnityEngine;
using VM;
using Zenject;

namespace PC
{
	/// <summary>
	/// The radio tower's part: listening for anything, or broadcasting for a resource or for people, paid
	/// in batteries. A transmission runs its production cycle, a point of work a game tick, then finds the
	/// next point of interest that answers it; tells when it starts or ends.
	/// </summary>
	public class PCBuildingFunctionModuleTransmissionHandler : VMSerializableScriptableObject
	{
		/// <summary>What the tower does.</summary>
		public enum TransmissionStatus
		{
			Disabled,
			Receiving,
			Broadcasting
		}

		/// <summary>A game tick lasts one frame.</summary>
		const float TickSeconds = 0.1f;

		[SerializeField] PCBuildingFunctionModuleProductionSubmodule ProductionSubmodule;
		[SerializeField] int ReceivingBatteriesCost = 1;
		[SerializeField] int CitizensBroadcastingBatteriesCost = 3;
		[SerializeField] TransmissionStatus Status;
		[SerializeField] PCResource SearchedResource;
		[SerializeField] bool SearchingForCitizens;
		[SerializeField] PCCitizenTribe SearchedTribe;
		[SerializeField] PCPointOfInterestInstance LastFoundPointOfInterest;

		[Inject] PCResourceManager ResourceManager;
		[Inject] PCPointOfInterestManager PointOfInterestManager;
		[Inject] PCCoroutineManager CoroutineManager;

		public event Action EventTransmissionStateChanged;

		public int GetReceivingBatteriesCost => ReceivingBatteriesCost;
		public TransmissionStatus CurrentTransmissionStatus => Status;
		public bool IsSearching => Status != TransmissionStatus.Disabled;
		public PCPointOfInterestInstance LastPointOfInterest => LastFoundPointOfInterest;

		PCResource Batteries => ResourceManager.GetResource(ResourceManager.RadioBatteryResourceAsset.Data.ID);

		public PCBuildingFunctionModuleProductionSubmodule GetProductionSubmodule() => ProductionSubmodule;

		/// <summary>What broadcasting costs: the resource's own price, or the price of a call for people.</summary>
		public int GetBroadCastingBatteryCost(PCResource resource, bool forCitizens) => forCitizens ? CitizensBroadcastingBatteriesCost : resource.Asset.Data.RadioBroadcastingCost;

		public bool HasBatteries(int amount = 1) => Batteries && Batteries.GetResourceValue() >= amount;

		public void RequestReceiving() => StartTransmission(TransmissionStatus.Receiving, ReceivingBatteriesCost, null, false, null);

		public void RequestBroadcastingResource(PCResource resource) =>
			StartTransmission(TransmissionStatus.Broadcasting, GetBroadCastingBatteryCost(resource, false), resource, false, null);

		public void RequestBroadcastingCitizen() => StartTransmission(TransmissionStatus.Broadcasting, GetBroadCastingBatteryCost(null, true), null, true, null);

		public void RequestBroadcastingTribe(PCCitizenTribe tribe) => StartTransmission(TransmissionStatus.Broadcasting, GetBroadCastingBatteryCost(null, true), null, true, tribe);

		/// <summary>Pays the batteries and starts; nothing happens while a transmission runs or without the batteries.</summary>
		void StartTransmission(TransmissionStatus status, int cost, PCResource resource, bool forCitizens, PCCitizenTribe tribe)
		{
			if (IsSearching || !HasBatteries(cost)) return;
			Batteries.SetResourceValue(Batteries.GetResourceValue() - cost);
			Status = status;
			SearchedResource = resource;
			SearchingForCitizens = forCitizens;
			SearchedTribe = tribe;
			ProductionSubmodule.ProductionCycle.StartCycle();
			EventTransmissionStateChanged?.Invoke();
			CoroutineManager.DelayedCall(TickSeconds, Tick);
		}

		void Tick()
		{
			ProductionSubmodule.ProductionCycle.AddWork(1);
			if (ProductionSubmodule.ProductionCycle.IsRunning())
			{
				CoroutineManager.DelayedCall(TickSeconds, Tick);
				return;
			}
			var found = PointOfInterestManager.DiscoverPointOfInterest(Answers);
			if (found) LastFoundPointOfInterest = found;
			Status = TransmissionStatus.Disabled;
			EventTransmissionStateChanged?.Invoke();
		}

		/// <summary>Listening hears anything; a broadcast is answered where the resource, or people (of the tribe), wait.</summary>
		bool Answers(PCPointOfInterestInstance point)
		{
			var module = point.RelatedDerelictModule;
			if (SearchedResource) return module.DataInstance.Resources && module.DataInstance.Resources.TryGetResourceValue(SearchedResource) > 0;
			if (!SearchingForCitizens) return true;
			if (module.DataInstance.CitizensToFound <= 0) return false;
			return !SearchedTribe || (module.PotentialApproachResource && ResourceManager.IsHumanResource(module.PotentialApproachResource, out var tribe) && tribe == SearchedTribe);
		}

		/// <summary>Turns the camera to the derelict of the last point found.</summary>
		public void Focus() => PCTerrainGridController.Instance.RequestFocusOnStructureInstance(LastFoundPointOfInterest.RelatedDerelictModule.RelatedStructureInstance, false, false, true);
	}
}
