using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PC
{
	/// <summary>The city's buildings, and what their productions make and use each day.</summary>
	public class PCBuildingManager : PCManagerWithState<PCBuildingManagerState>
	{
		[SerializeField] PCBuildingAsset ScavengerCampAsset;

		/// <summary>The scavenger camp's asset, whose id names the camp building.</summary>
		public PCBuildingAsset ScavengerCamp => ScavengerCampAsset;

		public bool TryGetBuilding(string id, out PCBuilding building)
		{
			building = State.Buildings.FirstOrDefault(found => found.GetId() == id);
			return building;
		}

		IEnumerable<PCBuildingFunctionResourceProduction> Productions =>
			State.BuildingInstances.Select(instance => instance.ActiveFunction).OfType<PCBuildingFunctionResourceProduction>();

		public bool IsResourceProduced(PCResource resource) =>
			Productions.Any(production => production.GetResourceProductionModule().GetPotentialProducts.ValueByResource.ContainsKey(resource));

		/// <summary>What every production makes of the resource a day: per cycle times cycles a day.</summary>
		public float GetDailyResourceProduction(string resourceId) =>
			Productions.Sum(production => production.GetResourceProductionModule().GetPotentialProductsAmount(resourceId) * production.GetResourceProductionModule().GetCyclesPerDay());

		public bool IsDemandingResource(PCResource resource) =>
			Productions.Any(production => production.GetProductionSubmodule().GetMaterials.ValueByResource.ContainsKey(resource));

		/// <summary>What every production uses of the resource a day: materials per cycle times cycles a day.</summary>
		public float GetDailyProductionDemandForResource(string resourceId) =>
			Productions.Sum(production => production.GetProductionSubmodule().GetMaterials.ValueByResource
				.Where(material => material.Key.GetId() == resourceId).Sum(material => material.Value) * production.GetResourceProductionModule().GetCyclesPerDay());
	}
}
