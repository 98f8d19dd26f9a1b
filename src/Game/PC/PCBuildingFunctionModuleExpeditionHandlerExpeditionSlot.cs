using System;
using System.Collections.Generic;
using System.Linq;
using PC.Citizens;
using PC.Logistics;
using PC.TerrainGrid;
using PC.Tokens;
using UnityEngine;
using VM;
using Zenject;

namespace PC
{
	/// <summary>
	/// One expedition of an expedition building: the camp made for it, where it sets out for, its
	/// expeditors, the rations and materials its supplies gather before it leaves (the preparation),
	/// and the tokens its expedition brought back; tells when the preparation advances and when the camp
	/// changes.
	/// </summary>
	public class PCBuildingFunctionModuleExpeditionHandlerExpeditionSlot : VMSerializableScriptableObject
	{
		[SerializeField] PCLogisticPoint SlotLogisticPoint;
		/// <summary>Where the expedition sets out for.</summary>
		[SerializeField] PCLogisticPoint Destination;
		[SerializeField] PCMovingBuildingInstance MovingInstance;
		[SerializeField] PCResourceSupplyManager Supplies;
		[SerializeField] PCCitizenWorkforce Workforce;
		[SerializeField] int MaximumRations = 30;
		/// <summary>What the preparation gathers; none until the expedition is set up.</summary>
		[SerializeField] PCResourceSet Requirements;
		[SerializeField] Dictionary<PCCitizenTribe, int> Expeditors = new Dictionary<PCCitizenTribe, int>();
		public PCTokensController TokensController = new PCTokensController();

		[Inject] PCResourceManager ResourceManager;

		public event Action EventPreparationProgressed;
		public event Action EventScavengeCampStateChanged;

		/// <summary>Set by the handler the slot belongs to.</summary>
		public PCBuildingFunctionModuleExpeditionHandler ExpeditionHandler { get; internal set; }

		public PCMovingBuildingInstance RelatedExpeditionBuildingMovingInstance => MovingInstance;
		public PCLogisticPoint LogisticPoint => SlotLogisticPoint;
		public PCResourceSupplyManager SupplyManager => Supplies;
		public int MaxRations => MaximumRations;
		public bool HasInitialData => Requirements;
		public float PreparationProgress => Requirements ? Supplies.GetSupplyFullfillAsPercentage(Requirements) : 0f;
		public bool CanFocus => MovingInstance;
		/// <summary>The camp can be called back while it is away and not already heading back.</summary>
		public bool CanReturn => MovingInstance && MovingInstance.LogisticPoint != SlotLogisticPoint && !MovingInstance.IsHeadingTo(SlotLogisticPoint);

		void OnEnable()
		{
			if (Supplies) Supplies.EventSupplyResourcesChanged += OnSuppliesChanged;
		}

		void OnDisable()
		{
			if (Supplies) Supplies.EventSupplyResourcesChanged -= OnSuppliesChanged;
		}

		void OnSuppliesChanged(PCResourceSupplyManager supplies) => EventPreparationProgressed?.Invoke();

		public PCCitizenWorkforce GetPrimaryWorkforce() => Workforce;

		/// <summary>Makes the expedition's camp at the slot; false when the slot has one already.</summary>
		public bool CreateExpedition()
		{
			if (MovingInstance) return false;
			MovingInstance = CreateInstance<PCMovingBuildingInstance>();
			MovingInstance.LogisticPoint = SlotLogisticPoint;
			MovingInstance.SetDestination(SlotLogisticPoint);
			EventScavengeCampStateChanged?.Invoke();
			return true;
		}

		/// <summary>The camp sets out for the destination.</summary>
		public void SetExpeditionDestination()
		{
			MovingInstance.SetDestination(Destination);
			MovingInstance.ExecuteMove();
		}

		/// <summary>The camp heads back to the slot.</summary>
		public void RequestReturn()
		{
			MovingInstance.SetDestination(SlotLogisticPoint);
			EventScavengeCampStateChanged?.Invoke();
		}

		/// <summary>
		/// An expedition can be set up with a number of expeditors between the handler's bounds, at least a
		/// day of rations, and no more rations than the slot carries (expeditors times days).
		/// </summary>
		public bool CanSetupExpedition(Dictionary<PCCitizenTribe, int> expeditors, int rations, bool withMaterials)
		{
			int people = expeditors.Values.Sum();
			return people >= ExpeditionHandler.MinCitizensInExpedition && people <= ExpeditionHandler.MaxCitizensInExpedition
				&& rations >= 1 && people * rations <= MaximumRations;
		}

		/// <summary>
		/// Fixes the expeditors and the days of rations: the preparation gathers a day ration per expeditor
		/// per day, and the materials of the camp's upgrade when asked.
		/// </summary>
		public void SetupExpeditionRequirements(Dictionary<PCCitizenTribe, int> expeditors, int rations, bool withMaterials)
		{
			Expeditors = new Dictionary<PCCitizenTribe, int>(expeditors);
			MovingInstance.DayRations = rations;
			Requirements = CreateInstance<PCResourceSet>();
			int people = Math.Max(expeditors.Values.Sum(), 1);
			foreach (var ration in ResourceManager.GetState().DayRation.ValueByResource) Requirements.AddResource(ration.Key, ration.Value * people * rations);
			if (withMaterials) Requirements.AddFromAnother(ExpeditionHandler.ExpeditionBuildingArchetype.GetValuesByResourcesNeedForUpgrade());
			EventPreparationProgressed?.Invoke();
		}

		/// <summary>Turns the camera to the expedition's camp.</summary>
		public void Focus() => PCTerrainGridController.Instance.RequestFocusOnStructureInstance(MovingInstance.LogisticPoint ? MovingInstance.LogisticPoint.StructureInstance : null, false);
	}
}
