using System;
using System.Collections.Generic;
using System.Linq;
using PC.Citizens;
using PC.Logistics;
using UnityEngine;
using VM;

namespace PC
{
	/// <summary>
	/// A structure being built (or upgraded, or packed up): what it becomes, its materials and what it
	/// gives, its builders, whether the building work runs (the materials are in) and its cycle.
	/// </summary>
	public class PCConstructionProductionCycleCommand : PCConstructionCommand, IConstructionProductionCycleProvider, IPCConstructionRequestsProvider, IProductionClient
	{
		[SerializeField] VMAsset Archetype;
		[SerializeField] PCResourceSet Materials;
		[SerializeField] PCResourceSet Products;
		[SerializeField] bool Running;
		[SerializeField] bool Upgrade;
		[SerializeField] bool Packing;
		[SerializeField] PCProductionCycle Cycle;
		[SerializeField] List<PCCitizenWorkforce> Workforces = new List<PCCitizenWorkforce>();

		/// <summary>Raised when the building work's production cycle is made.</summary>
		public event Action<IPCConstructionRequestsProvider> AfterProductionCycleCreatedEventListeners;
		public event Action<IPCConstructionRequestsProvider> EventConstructionFinished;

		public IBuildableArchetype GetConstructionArchetype => Archetype as IBuildableArchetype;
		public PCLogisticPoint LogisticPoint => GetStructureInstance() ? GetStructureInstance().LogisticPoint : null;
		public bool IsConstructionRunning => Running;
		public bool IsUpgradeCommand => Upgrade;
		/// <summary>True while a building is packed up to be moved: that work can't be cancelled.</summary>
		public bool IsPackingProcess => Packing;
		public PCResourceSet GetConstructionMaterials => Materials;
		public PCResourceSet GetConstructionProducts => Products;

		void OnEnable()
		{
			if (Cycle) Cycle.EventNonSerializedCycleRunned += OnCycleRunned;
		}

		void OnDisable()
		{
			if (Cycle) Cycle.EventNonSerializedCycleRunned -= OnCycleRunned;
		}

		/// <summary>Sets the work up on its structure and starts it: what it builds, with what, and whether it upgrades.</summary>
		public void SetUp(IBuildableArchetype archetype, PCResourceSet materials, PCStructureInstance structure, bool upgrade)
		{
			Archetype = archetype as VMAsset;
			Materials = materials;
			Upgrade = upgrade;
			SetStructureInstance(structure);
			OnDisable();
			Cycle = CreateInstance<PCProductionCycle>();
			Cycle.StartCycle();
			Running = true;
			OnEnable();
			AfterProductionCycleCreatedEventListeners?.Invoke(this);
		}

		public bool IsRunning() => Running;

		public PCResourceSet GetMaterials() => Materials;

		public List<PCCitizenWorkforce> GetWorkforces() => Workforces;

		public PCCitizenWorkforce GetPrimaryWorkforce() => Workforces.FirstOrDefault();

		public PCProductionCycle GetProductionCycle() => Cycle;

		public float GetProductionProgress() => Cycle ? Cycle.GetProgress() : 0f;

		/// <summary>One game tick: while the materials are in, the builders' work goes into the cycle.</summary>
		public void Work()
		{
			if (Running && Cycle && GetPrimaryWorkforce()) Cycle.AddWork(GetPrimaryWorkforce().GetCalculatedProductionPoints());
		}

		void OnCycleRunned() => EventConstructionFinished?.Invoke(this);
	}
}
