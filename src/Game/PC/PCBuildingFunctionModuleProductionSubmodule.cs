using System;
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
		/// One game tick: unless paused or its work stopped, its workers' points go into the running cycle; a
		/// finished cycle puts the products into the heaps, takes the materials from the supplies, and the next starts.
		/// </summary>
		public void Work(PCResourceSet products)
		{
			if (!Cycle || !Cycle.IsRunning() || Paused || !Workforce || Workforce.IsWorkStopped) return;
			Cycle.AddWork(Workforce.GetCalculatedProductionPoints());
			if (Cycle.IsRunning()) return;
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
