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
	/// A structure being taken down: what it was, what taking it down gives, its workers and cycle; the
	/// work runs once it has workers. Done when its cycle ends.
	/// </summary>
	public class PCDeconstructionProductionCycleCommand : PCDeconstructionCommand, IConstructionProductionCycleProvider, IPCConstructionRequestsProvider
	{
		[SerializeField] VMAsset Archetype;
		[SerializeField] PCResourceSet Products;
		[SerializeField] PCProductionCycle Cycle;
		[SerializeField] List<PCCitizenWorkforce> Workforces = new List<PCCitizenWorkforce>();

		public event Action<IPCConstructionRequestsProvider> EventConstructionFinished;

		public IBuildableArchetype GetConstructionArchetype => Archetype as IBuildableArchetype;
		public PCLogisticPoint LogisticPoint => GetStructureInstance() ? GetStructureInstance().LogisticPoint : null;
		public bool IsConstructionRunning => GetPrimaryWorkforce() && GetPrimaryWorkforce().GetTotalWorkforceCount() > 0;
		public bool IsUpgradeCommand => false;
		/// <summary>Taking down needs no materials.</summary>
		public PCResourceSet GetConstructionMaterials => null;
		public PCResourceSet GetConstructionProducts => Products;

		void OnEnable()
		{
			if (Cycle) Cycle.EventNonSerializedCycleRunned += OnCycleRunned;
		}

		void OnDisable()
		{
			if (Cycle) Cycle.EventNonSerializedCycleRunned -= OnCycleRunned;
		}

		public PCCitizenWorkforce GetPrimaryWorkforce() => Workforces.FirstOrDefault();

		public PCProductionCycle GetProductionCycle() => Cycle;

		public float GetProductionProgress() => Cycle ? Cycle.GetProgress() : 0f;

		/// <summary>One game tick: the workers' work goes into the cycle.</summary>
		public void Work()
		{
			if (IsConstructionRunning && Cycle) Cycle.AddWork(GetPrimaryWorkforce().GetCalculatedProductionPoints());
		}

		void OnCycleRunned()
		{
			Finish();
			EventConstructionFinished?.Invoke(this);
		}
	}
}
