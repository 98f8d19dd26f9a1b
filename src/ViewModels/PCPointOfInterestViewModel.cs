/*
 * Presents a point of interest to the UI: translated title and description, the related derelict's
 * resources, and whether it still needs the player's attention. Set moves the change subscription
 * to the new instance and shows the notification circle. Focusing asks the grid controller to move
 * the camera and plays the effect when the camera arrives.
 */
using Sirenix.OdinInspector;
using VM.MVVM;
using Zenject;
using PC.Buildings;
using PC.Extensions;
using PC.TerrainGrid;

namespace PC.ViewModels
{
	public class PCPointOfInterestViewModel : MVVMGenericDefaultViewModel<PCPointOfInterestInstance>
	{
		[Inject] private PCTerrainGridManager TerrainGridManager;
		
		private bool _ShowNotificationCircle = false;
		
		[MVVMBiding]
		public string Title => LocalizationExtensionMethods.GetTranslationFromId(TitleKey);
		
		[MVVMBiding]
		public string TitleKey => Model?.Data.Asset.Data.TitleKey;
		
		[MVVMBiding]
		public string Description => LocalizationExtensionMethods.GetTranslationFromId(DescriptionKey);
		
		[MVVMBiding]
		public string DescriptionKey => Model?.Data.Asset.Data.DescriptionKey;

		[MVVMBiding] public PCBuildingDerelictModule DerelictModule => Model?.RelatedDerelictModule;
		[MVVMBiding] public PCResourceSet Resources => DerelictModule?.DataInstance.Resources;

		[MVVMBiding]
		public bool PointOfInterestAvailable => Model && !Model.AcknowledgedByPlayer && Model.CurrentState != PCPointOfInterestInstance.State.Recovering;

		[MVVMBiding]
		public bool ShowNotificationCircle
		{
			get => _ShowNotificationCircle;
			set
			{
				// Equal values raise no view-changed event.
				if (_ShowNotificationCircle == value)
					return;

				_ShowNotificationCircle = value;
				
				InvokeEventModelViewChanged();
			}
		}
		
		public override void Set(PCPointOfInterestInstance model)
		{
			if (Model)
				Model.EventNonSerializedChangedState -= InvokeEventModelViewChanged;

			// A null model returns after the old handler is removed, leaving Model unchanged.
			if (!model)
				return;

			Model = model;

			// Removing before adding keeps one subscription when the same instance is set again.
			Model.EventNonSerializedChangedState -= InvokeEventModelViewChanged;
			Model.EventNonSerializedChangedState += InvokeEventModelViewChanged;

			ShowNotificationCircle = true;
			InvokeEventModelViewChanged();
		}

		public void FocusOnPointOfInterest()
		{
			if (!Model)
				return;

			PCTerrainGridController.Instance.RequestFocusOnStructureInstance(Model.RelatedDerelictModule.RelatedStructureInstance, false, false, true);

			TerrainGridManager.GetState().EventCameraFocusReached -= OnFocused;
			TerrainGridManager.GetState().EventCameraFocusReached += OnFocused;
		}

		private void OnFocused()
		{
			// The handler removes itself first, so later camera arrivals do not replay the effect.
			TerrainGridManager.GetState().EventCameraFocusReached -= OnFocused;
			PCTerrainGridController.Instance.RequestStructureEffect(Model.RelatedDerelictModule.RelatedStructureInstance, TerrainGridManager.POIEffectObject, true);
        }

		public void HidePoiNotification()
		{
			if (!Model)
				return;

			Model.AcknowledgedByPlayer = true;
			
			InvokeEventModelViewChanged();
		}
	}
}
