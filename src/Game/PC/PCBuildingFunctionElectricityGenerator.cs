using System;
using System.Linq;
using PC.Citizens;
using UnityEngine;

namespace PC
{
	/// <summary>A running function that makes electricity in production cycles, burning its materials on its own clock.</summary>
	public class PCBuildingFunctionElectricityGenerator : PCBuildingFunctionWithWorkforces, IPCBuildingFunctionModuleProductionProvider
	{
		[SerializeField] PCBuildingFunctionModuleProductionSubmodule ProductionSubmodule;
		public PCBuildingFunctionModuleElectricityService ElectricityService;

		public PCBuildingFunctionModuleProductionSubmodule GetProductionSubmodule() => ProductionSubmodule;

		void OnEnable()
		{
			if (ElectricityService) ElectricityService.Generator = this;
		}

		/// <summary>The same generator for a new building: a copy of its production, and a service of the same energy on no grid yet.</summary>
		public override PCBuildingFunctionAbstract CopyFor(PCBuildingInstance building, Func<PCCitizenWorkforce, PCCitizenWorkforce> ownWorkforce)
		{
			var copy = (PCBuildingFunctionElectricityGenerator)base.CopyFor(building, ownWorkforce);
			if (ProductionSubmodule) copy.ProductionSubmodule = ProductionSubmodule.CopyFor(ownWorkforce);
			if (!ElectricityService) return copy;
			copy.ElectricityService = CreateInstance<PCBuildingFunctionModuleElectricityService>();
			copy.ElectricityService.ProvidedEnergy = ElectricityService.ProvidedEnergy;
			copy.ElectricityService.Generator = copy;
			return copy;
		}

		/// <summary>
		/// What it burns of the material in a day of that many ticks: a cycle lasts one production tick
		/// per point it takes, day and night.
		/// </summary>
		public float GetDailyProductionDemandForResource(string resourceId, int ticksPerDay, int ticksPerProductionTick)
		{
			int points = Function ? Function.GetProductionPoints() : 0;
			var materials = ProductionSubmodule ? ProductionSubmodule.GetMaterials : null;
			if (points <= 0 || !materials || ticksPerProductionTick <= 0) return 0f;
			int amount = materials.ValueByResource.Where(material => material.Key.GetId() == resourceId).Sum(material => material.Value);
			return ticksPerDay / (float)ticksPerProductionTick / points * amount;
		}
	}
}
