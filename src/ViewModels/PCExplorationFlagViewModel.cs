/*
 * Drives an exploration flag: it shows whether the flag's area can be deleted, lists the receivers
 * available for the flag's tile, and cancels the point on request. Set and OnEnable bind to the
 * model's first request so that its state changes refresh the view, and OnDisable unbinds.
 */
using System.Linq;
using PC.Core;
using PC.Extensions;
using PC.Logistics;
using UnityEngine;
using VM;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
	public class PCExplorationFlagViewModel : MVVMGenericDefaultViewModel<PCLogisticExplorationPoint>
	{
		[Inject]
		private PCExploreRequestsManager ExploreRequestManager;

		#region MVVM bindings

		[MVVMBiding]
		public bool CanBeDeleted => Model && Model.CanBeCanceled;

		[MVVMBiding]
		public string DeleteFlagTooltipContent => CanBeDeleted ? LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_DeleteExplorationAreaButtonDescription.GetTranslationFromId() : LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_ExplorationAreaDeleteNotPossible.GetTranslationFromId();

		[MVVMBiding]
		public PCRelatedStorageWorkforceModel RelatedStorageWorkforceModel { get; set; }

		#endregion

		#region Public methods

		public override void Set(PCLogisticExplorationPoint model)
		{
			// Unbinds from the old model's request before base.Set replaces the model.
			UnbindFromEvents();
			RelatedStorageWorkforceModel = new PCRelatedStorageWorkforceModel()
			{
				StructureInstance = null,
				DepositGroup = null
			};

			base.Set(model);

			if (model)
			{
				// Receivers are queried only for a non-null model; the two false arguments are
				// passed as they stand.
				RelatedStorageWorkforceModel.ReceiversList = ExploreRequestManager.GetAvailableReceiversForTile(model.Tile, false, false);
				BindToEvents();
			}
		}

		public void DeleteExplorationArea()
		{
			if (!Model)
			{
				return;
			}

			Model.Cancel();
		}

		#endregion

		#region Private methods

		private void BindToEvents()
		{
			// Only the first request is observed; if there are none, no event is bound.
			var request = Model.RequestProvider.Requests.FirstOrDefault();
			if (request)
			{
				request.EventRequestStateChanged += InvokeEventModelViewChanged;
			}
		}

		private void UnbindFromEvents()
		{
			if (!Model)
			{
				return;
			}

			var request = Model.RequestProvider.Requests.FirstOrDefault();
			if (request)
			{
				request.EventRequestStateChanged -= InvokeEventModelViewChanged;
			}
		}

		private void OnDisable()
		{
			UnbindFromEvents();
		}

		private void OnEnable()
		{
			// Unbinding first keeps a re-enable from adding a second handler.
			UnbindFromEvents();
			if (!Model)
			{
				return;
			}

			BindToEvents();
		}

		#endregion
	}
}
