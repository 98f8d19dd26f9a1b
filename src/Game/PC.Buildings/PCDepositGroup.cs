using System;
using System.Collections.Generic;
using PC.Logistics;
using UnityEngine;
using VM;

namespace PC.Buildings
{
	/// <summary>
	/// Deposits worked together: per resource whether it is being extracted, the buildings standing on
	/// them and the priority of their jobs; tells when the group is disposed of.
	/// </summary>
	public class PCDepositGroup : VMSerializableScriptableObject, IDepositGroup
	{
		/// <summary>A resource of the group and whether it is extracted.</summary>
		[Serializable]
		public class DepositResource
		{
			public PCResource Resource;
			public bool Active = true;
		}

		[SerializeField] List<PCResourceDepositInstance> Deposits = new List<PCResourceDepositInstance>();
		[SerializeField] List<DepositResource> ResourceList = new List<DepositResource>();
		[SerializeField] List<PCBuildingInstance> Buildings = new List<PCBuildingInstance>();
		public PCLogisticPriority LogisticPriority;
		public PCStructureStatesManager StatesManager = new PCStructureStatesManager();

		public event Action<PCDepositGroup> EventGroupDisposed;

		public List<PCResourceDepositInstance> DepositInstances => Deposits;
		public List<DepositResource> Resources => ResourceList;
		public List<PCBuildingInstance> CoveredBuildings => Buildings;
		/// <summary>The buildings picked to be worked in the group: those standing on its deposits.</summary>
		public List<PCBuildingInstance> SelectedBuildings => Buildings;
	}
}
