using System;
using System.Linq;
using PC.Citizens;
using UnityEngine;
using VM;

namespace PC
{
	/// <summary>
	/// A production's work: the materials a cycle uses, the supplies they come in and the heaps the
	/// products go to, the workforce, the cycle's progress and whether it is paused.
	/// </summary>
	public class PCBuildingFunctionModuleProductionSubmodule : VMSerializableScriptableObject
	{
		[SerializeField] PCResourceSet Materials;
		[SerializeField] PCResourceHeapManager Heaps;
		[SerializeField] PCResourceSupplyManager Supplies;
		[SerializeField] PCCitizenWorkforce Workforce;
		[SerializeField] bool Paused;
		[SerializeField] bool ManuallyPaused;
		[SerializeField] PCProductionCycle Cycle;
		/// <summary>The supplies were last found short of the materials.</summary>
		bool Unprepared;

		public event Action<PCBuildingFunctionModuleProductionSubmodule> EventNeededSuppliesArePrepared;
		public event Action<PCBuildingFunctionModuleProductionSubmodule> EventNeededSuppliesAreUnprepared;
		public event Action<PCBuildingFunctionModuleProductionSubmodule> EventProvidedMaterialsStatusChanged;
		public event Action<PCBuildingFunctionModuleProductionSubmodule> EventStartingProductionCycle;
		public event Action<PCBuildingFunctionModuleProductionSubmodule> EventProductionProgressUpdated;
		public event Action<PCBuildingFunctionModuleProductionSubmodule> EventFinishedProductionCycle;

		/// <summary>The cycle under way; none between cycles.</summary>
		public PCProductionCycle ProductionCycle => Cycle;

		public PCResourceSet GetMaterials => Materials;
		public PCResourceHeapManager HeapManager => Heaps;
		public PCResourceSupplyManager SupplyManager => Supplies;
		public bool IsManuallyPaused => ManuallyPaused;

		void OnEnable()
		{
			if (!Cycle) return;
			Cycle.EventNonSerializedProductionCycleValueUpdated += OnCycleProgress;
			Cycle.EventNonSerializedCycleRunned += OnCycleRunned;
		}

		void OnDisable()
		{
			if (!Cycle) return;
			Cycle.EventNonSerializedProductionCycleValueUpdated -= OnCycleProgress;
			Cycle.EventNonSerializedCycleRunned -= OnCycleRunned;
		}

		void OnCycleProgress(float progress) => EventProductionProgressUpdated?.Invoke(this);

		void OnCycleRunned() => EventFinishedProductionCycle?.Invoke(this);

		public PCCitizenWorkforce GetWorkforce() => Workforce;

		public PCProductionCycle GetProductionCycle() => Cycle;

		public float GetProductionProgress() => Cycle ? Cycle.GetProgress() : 0f;

		public bool IsProductionPaused() => Paused;

		/// <summary>
		/// One production tick: unless paused, its work stopped or (but a generator) out of the work phase, its workers' points with their skill bonus (a generator,
		/// on its own clock: one point, workers or not) go into the running cycle of the function's points, while its
		/// supplies hold the materials (telling when that changes); a finished cycle puts the products into the heaps,
		/// takes the materials from the supplies, and the next starts.
		/// </summary>
		public void Work(IPCBuildingFunctionModuleProductionProvider production, bool workTime)
		{
			int cyclePoints = production is PCBuildingFunctionAbstract function && function.Function ? function.Function.GetProductionPoints() : 0;
			bool ownClock = production is PCBuildingFunctionElectricityGenerator;
			if (!Cycle || !Cycle.IsRunning() || Paused || cyclePoints <= 0) return;
			if (!ownClock && (!workTime || !Workforce || Workforce.IsWorkStopped)) return;
			bool prepared = Supplies ? Supplies.ContainsResources(Materials) : Materials.ValueByResource.Count == 0;
			if (prepared == Unprepared)
			{
				Unprepared = !prepared;
				(prepared ? EventNeededSuppliesArePrepared : EventNeededSuppliesAreUnprepared)?.Invoke(this);
			}
			if (!prepared) return;
			Cycle.AddWork(ownClock ? 1 : Workforce.WorkingCitizens.Where(citizen => citizen.IsInWorkplace()).Sum(citizen => citizen.CalculateProductionPoints()
				+ Workforce.WorkforceSkillsSlots.Where(slots => slots.AssignedCitizens.Contains(citizen)).Sum(slots => slots.GetCitizenSkillBonus(citizen))), cyclePoints);
			if (Cycle.IsRunning()) return;
			var products = (production as PCBuildingFunctionResourceProduction)?.GetResourceProductionModule().GetPotentialProducts;
			if (products) foreach (var product in products.ValueByResource) Heaps.GetHeapByResource(product.Key)?.AddAmount(product.Value);
			foreach (var material in Materials.ValueByResource)
			{
				if (Supplies.TryGetSupplyByResource(material.Key, out var supply)) supply.AddAmount(-material.Value);
			}
			Cycle.StartCycle();
			EventStartingProductionCycle?.Invoke(this);
		}

		public void ManuallyPauseProduction()
		{
			Paused = ManuallyPaused = true;
			EventProvidedMaterialsStatusChanged?.Invoke(this);
		}

		public void ManuallyUnpauseProduction()
		{
			Paused = ManuallyPaused = false;
			EventProvidedMaterialsStatusChanged?.Invoke(this);
		}
	}
}
