using System;
using System.Collections.Generic;
using System.Linq;
using PC.Citizens;
using PC.Logistics;
using UnityEngine;
using VM;
using Zenject;

namespace PC.Buildings
{
	/// <summary>
	/// Deposits worked together: per resource whether it is being extracted and how much is left, the
	/// buildings standing on them, their workers and the priority of their jobs; tells when the group is
	/// disposed of.
	/// </summary>
	public class PCDepositGroup : VMSerializableScriptableObject, IDepositGroup
	{
		/// <summary>A resource of the group and whether it is extracted.</summary>
		[Serializable]
		public class DepositResource
		{
			public PCResource Resource;
			public bool Active = true;

			/// <summary>Set by the group.</summary>
			internal PCDepositGroup Group;

			/// <summary>How much of the resource is left in the group's deposits.</summary>
			public int GetAmount() => Group.Deposits.Sum(deposit => deposit.ResourceDepositsCollection.TryGetResourceValue(Resource));
		}

		[SerializeField] List<PCResourceDepositInstance> Deposits = new List<PCResourceDepositInstance>();
		[SerializeField] List<DepositResource> ResourceList = new List<DepositResource>();
		[SerializeField] List<PCBuildingInstance> Buildings = new List<PCBuildingInstance>();
		public PCLogisticPriority LogisticPriority;
		/// <summary>What the deposits held when the group was made.</summary>
		public int InitialValueOfResources;

		PCResourceSet Held;
		public PCStructureStatesManager StatesManager = new PCStructureStatesManager();

		public event Action<PCDepositGroup> EventGroupDisposed;
		public event Action<PCDepositGroup> EventCurrentWorkersCountChanged;

		public List<PCResourceDepositInstance> DepositInstances => Deposits;
		public List<DepositResource> Resources => ResourceList;
		public List<PCBuildingInstance> CoveredBuildings => Buildings;
		/// <summary>The buildings on the deposits, as a construction that clears them lists them.</summary>
		public List<PCBuildingInstance> SelectedBuildings => Buildings;

		IReadOnlyCollection<PCResourceDepositInstance> IDepositGroup.DepositInstances => Deposits;
		IEnumerable<DepositResource> IDepositGroup.Resources => ResourceList;
		PCLogisticPriority IDepositGroup.LogisticPriority => LogisticPriority;

		/// <summary>What the deposits hold now, all together.</summary>
		public PCResourceSet ResourceSet
		{
			get
			{
				if (!Held) Held = CreateInstance<PCResourceSet>();
				Held.ClearSet();
				foreach (var deposit in Deposits) Held.AddFromAnother(deposit.ResourceDepositsCollection);
				return Held;
			}
		}

		/// <summary>The workforces of the buildings on the group's deposits.</summary>
		IEnumerable<PCCitizenWorkforce> Workforces => Deposits.Select(deposit => deposit.GetBuildingInstance()).Where(building => building)
			.Select(building => building.GetPrimaryWorkforce()).Where(workforce => workforce);

		/// <summary>The citizens at work in the buildings on the group's deposits.</summary>
		public int CurrentWorkersCount => Workforces.Sum(workforce => workforce.WorkingCitizens.Count);

		void OnEnable()
		{
			foreach (var resource in ResourceList) resource.Group = this;
		}

		/// <summary>Tells of a worker joining or leaving a building on the group's deposits, once every deposit knows its building.</summary>
		[Inject]
		void Initialize()
		{
			foreach (var workforce in Workforces) workforce.EventWorkforceValueChanged += _ => EventCurrentWorkersCountChanged?.Invoke(this);
		}

		/// <summary>A group can be given up while nobody works it.</summary>
		public bool CanBeDeleted() => CurrentWorkersCount == 0;

		/// <summary>Turns the extraction of the resource on or off; a resource the group lacks is added only with addIfMissing.</summary>
		public void SetResourceGathering(PCResource resource, bool gather, bool addIfMissing)
		{
			var entry = ResourceList.FirstOrDefault(found => found.Resource == resource);
			if (entry == null)
			{
				if (!addIfMissing) return;
				entry = new DepositResource { Resource = resource, Group = this };
				ResourceList.Add(entry);
			}
			entry.Active = gather;
		}

		/// <summary>The group is given up: its deposits are no longer worked together.</summary>
		public void Dispose()
		{
			Deposits.Clear();
			ResourceList.Clear();
			EventGroupDisposed?.Invoke(this);
		}
	}
}
