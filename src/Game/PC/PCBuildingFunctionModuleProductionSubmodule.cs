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

		/// <summary>
		/// The same production for a new building: its materials, empty heaps and supplies of the same capacities and
		/// a cycle just begun, worked by the new building's own workforce in place of this one's.
		/// </summary>
		public PCBuildingFunctionModuleProductionSubmodule CopyFor(Func<PCCitizenWorkforce, PCCitizenWorkforce> ownWorkforce)
		{
			var copy = CreateInstance<PCBuildingFunctionModuleProductionSubmodule>();
			copy.Materials = Materials;
			copy.Heaps = Heaps ? Heaps.CopyEmpty() : null;
			copy.Supplies = Supplies ? Supplies.CopyEmpty() : null;
			copy.Workforce = Workforce ? ownWorkforce(Workforce) : null;
			copy.Cycle = Cycle ? Cycle.CopyStarted() : null;
			copy.OnEnable();
			return copy;
		}

		public PCCitizenWorkforce GetWorkforce() => Workforce;

		public PCProductionCycle GetProductionCycle() => Cycle;

		public float GetProductionProgress() => Cycle ? Cycle.GetProgress() : 0f;

		public bool IsProductionPaused() => Paused;

		/// <summary>
		/// One production tick: unless paused, its work stopped or (but a generator) out of the work phase and its emergency shift, its workers' points with their skill bonus (a generator,
		/// on its own clock: one point, workers or not) go into the running cycle of the function's points, while its
		/// supplies hold the materials (telling when that changes); a finished cycle puts the products into the heaps,
		/// takes the materials from the supplies, and the next starts, each whole cycle of the work ending so while the supplies hold the materials.
		/// </summary>
		public void Work(IPCBuildingFunctionModuleProductionProvider production, bool workTime, bool shiftTime = false)
		{
			int cyclePoints = production is PCBuildingFunctionAbstract function && function.Function ? function.Function.GetProductionPoints() : 0;
			bool ownClock = production is PCBuildingFunctionElectricityGenerator;
			if (!Cycle || !Cycle.IsRunning() || Paused || cyclePoints <= 0) return;
			if (!ownClock && (!Workforce || Workforce.IsWorkStopped || !workTime && !(shiftTime && Workforce.IsEmergencyShiftEnabled))) return;
			bool prepared = Prepared;
			if (prepared == Unprepared)
			{
				Unprepared = !prepared;
				(prepared ? EventNeededSuppliesArePrepared : EventNeededSuppliesAreUnprepared)?.Invoke(this);
			}
			if (!prepared) return;
			Cycle.AddWork(ownClock ? 1 : Workforce.WorkingCitizens.Where(citizen => citizen.IsInWorkplace()).Sum(citizen => citizen.CalculateProductionPoints()
				+ Workforce.WorkforceSkillsSlots.Where(slots => slots.AssignedCitizens.Contains(citizen)).Sum(slots => slots.GetCitizenSkillBonus(citizen))), cyclePoints);
			while (!Cycle.IsRunning())
			{
				var products = (production as PCBuildingFunctionResourceProduction)?.GetResourceProductionModule().GetPotentialProducts;
				if (products) foreach (var product in products.ValueByResource) Heaps.GetHeapByResource(product.Key)?.AddAmount(product.Value);
				foreach (var material in Materials.ValueByResource)
				{
					if (Supplies.TryGetSupplyByResource(material.Key, out var supply)) supply.AddAmount(-material.Value);
				}
				Cycle.StartCycle();
				EventStartingProductionCycle?.Invoke(this);
				if (Prepared) Cycle.AddWork(0, cyclePoints);
			}
		}

		/// <summary>The supplies hold the materials of a cycle.</summary>
		bool Prepared => Supplies ? Supplies.ContainsResources(Materials) : Materials.ValueByResource.Count == 0;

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
