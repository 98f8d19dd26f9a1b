/*
 * Drives the pier panel, listing a pier's active transfers as either arrivals or departures
 * according to a display mode set by toggles. It subscribes to the pier's transfer-added event and
 * to the removal event of each listed transfer, so any change refreshes bound views. Set, OnEnable
 * and OnDisable all unbind before binding again.
 */
using System.Collections.Generic;
using System.Linq;
using PC;
using PC.Extensions;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
	public class PCPierModuleViewModel : MVVMGenericDefaultViewModel<PCBuildingFunctionModulePierHandler>
	{
		[Inject] private PCClusterManager ClusterManager;

		[MVVMBiding]
		public PCCluster RelatedCluster => !Model ? null : Model.RootFunction.BuildingInstance.ClusterInfo.Cluster;

		/// <summary>
		/// True only when at least two clusters are active.
		/// </summary>
		[MVVMBiding] public bool AreMigrationsPossible => ClusterManager.GetClusters().Count(c => c.Active) > 1;
		
		[MVVMBiding] public bool AnyDeparturesActive => ActiveTransfersDeparturesList.Any();

		[MVVMBiding] public bool AnyArrivalsActive => ActiveTransfersArrivalsList.Any();
		
		[MVVMBiding] public bool ShowTransferCollection => CurrentDisplayMode == EPierDisplayMode.ArrivalsMode ? AnyArrivalsActive : AnyDeparturesActive;
		
		[MVVMBiding] public bool ShowNoTransfersLabel => !ShowTransferCollection;

		[MVVMBiding]
		public string NoTransfersLabel => CurrentDisplayMode == EPierDisplayMode.ArrivalsMode ? 
			LocalizationStaticKeys.BUILDINGPANEL_Pier_NoArrivals.GetTranslationFromId() : 
			LocalizationStaticKeys.BUILDINGPANEL_Pier_NoDepartures.GetTranslationFromId();
		
		[MVVMBiding] public IReadOnlyList<PCBuildingFunctionModulePierHandlerTransfer> ActiveTransfersDeparturesList => Model.ActiveTransfersDeparturesList;
		[MVVMBiding] public IReadOnlyList<PCBuildingFunctionModulePierHandlerTransfer> ActiveTransfersArrivalsList => Model.ActiveTransfersArrivalsList;

		[MVVMBiding] 
		public IReadOnlyList<PCBuildingFunctionModulePierHandlerTransfer> TransferListBasedOnDisplayMode => CurrentDisplayMode == EPierDisplayMode.ArrivalsMode ? ActiveTransfersArrivalsList : ActiveTransfersDeparturesList;

		/// <summary>
		/// Unbinds the current model first; a model that tests false then returns early, leaving
		/// the old Model set but unsubscribed.
		/// </summary>
		public override void Set(PCBuildingFunctionModulePierHandler model)
		{
			UnbindFromEvents();
			
			if (!model) return;
			base.Set(model);
			
			BindToEvents();
		}
		
		void BindToEvents()
		{
			Model.EventNonSerializedTransferInstanceAdded += HandleActiveTransferAdded;
			foreach (var transfer in ActiveTransfersDeparturesList)
				transfer.EventNonSerializedTransferRemoved += HandleActiveTransferRemoved;
			foreach (var transfer in ActiveTransfersArrivalsList)
				transfer.EventNonSerializedTransferRemoved += HandleActiveTransferRemoved;
		}

		void UnbindFromEvents()
		{
			if (!Model) return;
			Model.EventNonSerializedTransferInstanceAdded -= HandleActiveTransferAdded;
			foreach (var transfer in ActiveTransfersDeparturesList)
				transfer.EventNonSerializedTransferRemoved -= HandleActiveTransferRemoved;
			foreach (var transfer in ActiveTransfersArrivalsList)
				transfer.EventNonSerializedTransferRemoved -= HandleActiveTransferRemoved;
		}

		/// <summary>
		/// Each transfer's subscription is dropped on removal, so the removed transfer keeps no
		/// handler pointing back at this view.
		/// </summary>
		void HandleActiveTransferRemoved(PCBuildingFunctionModulePierHandlerTransfer transfer)
		{
			transfer.EventNonSerializedTransferRemoved -= HandleActiveTransferRemoved;
			InvokeEventModelViewChanged();
		}

		/// <summary>
		/// New transfers get the removal subscription here, since BindToEvents only covered the
		/// transfers present at bind time.
		/// </summary>
		void HandleActiveTransferAdded(PCBuildingFunctionModulePierHandlerTransfer transfer)
		{
			transfer.EventNonSerializedTransferRemoved += HandleActiveTransferRemoved;
			InvokeEventModelViewChanged();
		}

		private void OnDisable()
		{
			UnbindFromEvents();
		}

		private void OnEnable()
		{
			// Unbinding first keeps handlers from being added twice if they are still attached.
			UnbindFromEvents();
			if (!Model) return;
			BindToEvents();
		}
		
		public void SetArrivalsMode(bool toggleActive)
		{
			// Toggle callbacks also fire when a toggle turns off; only the toggle being switched
			// on changes the mode.
			if (!toggleActive) return;
			CurrentDisplayMode = EPierDisplayMode.ArrivalsMode;
			InvokeEventModelViewChanged();
		}
		
		public void SetDeparturesMode(bool toggleActive)
		{
			if (!toggleActive) return;
			CurrentDisplayMode = EPierDisplayMode.DeparturesMode;
			InvokeEventModelViewChanged();
		}

		/// <summary>
		/// Defaults to DeparturesMode, the enum's first value, until a toggle sets it.
		/// </summary>
		public EPierDisplayMode CurrentDisplayMode;

		public enum EPierDisplayMode
		{
			DeparturesMode,
			ArrivalsMode
		}
	}
}
