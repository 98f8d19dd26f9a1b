/*
 * Drives the radio transmission panel. It tracks one of three modes (listening for anything,
 * broadcasting a chosen resource, broadcasting for citizens), derives battery cost, icon, name and
 * tooltips from that mode, and forwards the start request to the transmission handler. Set rebinds
 * handler state, production progress and battery amount events so that each re-raises the
 * view-changed event, then resets to listening. StartTransmission sets the quest flag, shows the
 * progress bar and dispatches by mode. DisableProgressBar hides the bar and returns to listening
 * once the handler is disabled and not searching.
 */
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;
using VM.MVVM;
using VM.UI;
using Zenject;
using PC.Buildings;
using PC.Citizens;
using PC.Quests;

namespace PC.ViewModels
{
	public class PCFunctionTransmissionViewModel : MVVMGenericDefaultViewModel<PCBuildingFunctionModuleTransmissionHandler>
	{
		[Inject] private PCResourceManager ResourceManager;
		[Inject] private PCCitizenManager CitizenManager;
		[Inject] private PCPointOfInterestManager PointOfInterestManager;
		[Inject] private PCDefaults Defaults;
		
		[Inject] private PCQuestManager QuestManager;

		/// <summary>
		/// Together with IsBroadcastingSelected and ResourceForBroadcasting this encodes the mode:
		/// listening is false/false/null, resource broadcast is true/true/resource, and citizen
		/// broadcast is true/false/null; only SelectListeningMode, SelectResourceForBroadcast and
		/// SelectPeopleForBroadcast write these fields.
		/// </summary>
		private bool IsStandardResourceSelected = false;
		
		private bool IsBroadcastingSelected = false;
		
		private PCResource ResourceForBroadcasting;
		
		[SerializeField] private Sprite AnyResourceIcon;
		[SerializeField] private Sprite AnyCitizenIcon;
		
		[SerializeField] private VMToggleGroup TransmissionChoiceToggleGroup;
		
		[MVVMBiding] 
		public string StartTransmissionButtonTooltip 
		{
			get
			{
				var textTags = new Dictionary<string, string> 
				{
					{"BatteryIcon", "<sprite name=\"IconBatteries\">"}
				};

				// The check uses the current mode's cost, so changing mode can switch this
				// tooltip; the BatteryIcon tag supplies the sprite markup for the not-enough text.
				if (!HasBatteriesForSelectedResource)
					return PC.Extensions.LocalizationExtensionMethods.GetTranslationFromId(LocalizationStaticKeys.
						RADIOPANEL_Transmission_StartNotEnoughBatteries, textTags);
				
				return PC.Extensions.LocalizationExtensionMethods.GetTranslationFromId(LocalizationStaticKeys.
					RADIOPANEL_Transmission_StartPossible);
			}
		}

		[MVVMBiding] 
		public string ChangeResourceButtonTooltip
		{
			get
			{
				var textTags = new Dictionary<string, string>
				{
					["ResourceName"] = _SelectedResourceName,
					["BatteryCost"] = _TransmissionCost.ToString(),
					["BatteryIcon"] = "<sprite name=\"IconBatteries\">"
				};

				return PC.Extensions.LocalizationExtensionMethods.GetTranslationFromId(
					LocalizationStaticKeys.RADIOPANEL_Transmission_SeekForButtonTooltip, textTags);
			}
		}

		#region Battery Cost
		private int _ReceivingBatteryCost => Model.GetReceivingBatteriesCost;
		
		/// <summary>
		/// In citizen mode _TransmissionCost makes this same call, because ResourceForBroadcasting
		/// is null and IsStandardResourceSelected is false there, so both show the same number.
		/// </summary>
		private int _BroadcastForCitizensCost => Model.GetBroadCastingBatteryCost(null, true);

		private int _TransmissionCost
		{
			get
			{
				// Listening mode ignores the broadcast fields and uses the handler's receiving
				// cost.
				if (!IsBroadcastingSelected)
					return _ReceivingBatteryCost;
				
				return Model.GetBroadCastingBatteryCost(ResourceForBroadcasting, !IsStandardResourceSelected);
			}
		}
		#endregion

		#region Main View Bindings 
		[MVVMBiding] 
		public string StartTransmissionCostString => _TransmissionCost.ToString();
		
		[MVVMBiding] 
		public string ReceivingBatteryCostString => _ReceivingBatteryCost.ToString();
		
		[MVVMBiding] 
		public string BroadcastForCitizensCostString => _BroadcastForCitizensCost.ToString();

		[MVVMBiding] 
		public Sprite SelectedResourceIcon 
		{
			get
			{
				// Checks run listening first, then citizen broadcast, so only resource mode
				// reaches ResourceForBroadcasting, which is set in that mode.
				if (!IsBroadcastingSelected)
					return AnyResourceIcon;

				if (!IsStandardResourceSelected)
					return AnyCitizenIcon;
				
				return ResourceForBroadcasting.Icon;
			}
		}

		private string _SelectedResourceName
		{
			get
			{
				if (!IsBroadcastingSelected)
				{
					return PC.Extensions.LocalizationExtensionMethods.GetTranslationFromId(LocalizationStaticKeys.
						RADIOPANEL_Transmission_AnythingButtonLabel);
				}

				if (!IsStandardResourceSelected)
				{
					return PC.Extensions.LocalizationExtensionMethods.GetTranslationFromId(LocalizationStaticKeys.
						RADIOPANEL_Transmission_CitizensButtonLabel);
				}

				// Resource mode shows the resource's name field directly, with no translation
				// lookup.
				return ResourceForBroadcasting.name;
			}
		}

		[MVVMBiding] 
		public bool LastPointOfInterestExists => LastPointOfInterest != null;
		
		[MVVMBiding] 
		public bool LastPointOfInterestDoesNotExist => LastPointOfInterest == null;
		
		[MVVMBiding] 
		public bool IsTransmitting => Model != null && Model.GetProductionSubmodule() != null &&
		                              Model.GetProductionSubmodule().ProductionCycle &&
		                              Model.GetProductionSubmodule().ProductionCycle.IsRunning();

		[MVVMBiding] 
		public bool AnyTransmissionDone => QuestManager.GetState().AnyTransmissionDone;

		[MVVMBiding] 
		public bool IsNotTransmitting => !IsTransmitting;

		[MVVMBiding] 
		public bool IsSearching => Model != null && Model.IsSearching;
		
		[MVVMBiding] 
		public bool IsNotSearching => !IsSearching;

		[MVVMBiding] 
		public bool HasBatteries => Model.HasBatteries();
		
		[MVVMBiding] 
		public bool HasBatteriesForSelectedResource => Model.HasBatteries(_TransmissionCost);

		[MVVMBiding]
		public float TransmissionProgress
		{
			get
			{
				if (!IsTransmitting || Model == null)
					return 0;

				return Model.GetProductionSubmodule().ProductionCycle.GetProgress();
			}
		}

		[MVVMBiding] 
		public string LastMessagesString
		{
			get
			{
				// With a last point of interest and, say, 4 discovered, this reads "1/4"; without
				// one it reads "0/0".
				if (!LastPointOfInterestExists)
					return "0/0";

				return $"1/{PointOfInterestManager.GetState().DiscoveredPointsOfInterestCount}";
			}
		}

		[MVVMBiding] 
		public string LastMessageName => LastPointOfInterest.Data.Asset.Data.Title;
		
		[MVVMBiding]
		public string BroadcasButtonString { get; set; }

		[MVVMBiding]
		public string BroadcastButtonStringKey { get; set; }

		[MVVMBiding]
		public string BatteriesString => ResourceManager.GetResourceAmount(ResourceManager.RadioBatteryResourceAsset.Data.ID).ToString();

		[MVVMBiding]
		public PCBuildingFunctionModuleProductionSubmodule ProductionSubmodule => Model?.GetProductionSubmodule();

		[MVVMBiding]
		public string TransmissionTypeString => PC.Extensions.LocalizationExtensionMethods.GetTranslationFromId(LocalizationStaticKeys.RADIOPANEL_Broadcasting);

		[MVVMBiding] 
		public Dictionary<PCResource, int> Resources => ResourceManager.RuntimeStateList.Where(resource => !resource.IsLocked()).ToDictionary(resource => resource, resource => 0);

		[MVVMBiding]
		public Dictionary<PCResource, int> NonCitizenResources =>
			ResourceManager.RuntimeStateList.Where(resource => resource.Category && resource.Category.Data.ID != CitizenResourceCategoryId && !resource.IsLocked() && resource.GetId() != Defaults.TechTreeCurrencyID).ToDictionary(resource => resource, resource => 0);
		
		[MVVMBiding] 
		public Dictionary<PCResource, int> CitizenResources => ResourceManager.RuntimeStateList.Where(resource => resource.Category && resource.Category.Data.ID == CitizenResourceCategoryId && !resource.IsLocked()).ToDictionary(resource => resource, resource => 0);
		
		[MVVMBiding] 
		public List<PCCitizenTribe> Tribes => CitizenManager.GetActiveTribesList();
		
		[MVVMBiding] 
		public bool HasAnyTribesToSearch => this.Tribes.Any();
		
		private readonly string CitizenResourceCategoryId = "Human";
		
		[MVVMBiding] 
		public PCPointOfInterestInstance LastPointOfInterest => Model?.LastPointOfInterest;

		[MVVMBiding] 
		public PCBuildingDerelictModule PointOfInterestDerelict => LastPointOfInterest.RelatedDerelictModule;
		#endregion

		private bool _ProgressBarEnabled = false;
		
		[MVVMBiding] 
		public bool ProgressBarEnabled => _ProgressBarEnabled;
		
		[MVVMBiding] 
		public bool TransmissionButtonEnabled => !ProgressBarEnabled;

		public override void Set(PCBuildingFunctionModuleTransmissionHandler model)
		{
			// UnbindFromModel works on the current Model, so binding first removes the handlers of
			// the model being replaced.
			BindToModel(model);

			base.Set(model);

			// Each new model starts in listening mode, whatever was chosen before.
			SelectListeningMode();
		}

		private void BindToModel(PCBuildingFunctionModuleTransmissionHandler model)
		{
			// Dropping earlier handlers first keeps each event at one subscription across repeated
			// Set calls; a null model leaves the view model unbound.
			UnbindFromModel();

			if (model == null)
				return;

			model.EventTransmissionStateChanged += InvokeEventModelViewChanged;
			
			var productionSubmodule = model.GetProductionSubmodule();
			if (productionSubmodule != null)
				productionSubmodule.EventProductionProgressUpdated += Refresh;
			
			// The battery resource is watched through ResourceManager, so battery count changes
			// refresh BatteriesString and the battery checks.
			var resource = ResourceManager.GetResource(ResourceManager.RadioBatteryResourceAsset.Data.ID);

			if (resource)
				resource.ValueChanged += Refresh;
		}
		
		private void UnbindFromModel()
		{
			if(Model == null)
				return;
			
			Model.EventTransmissionStateChanged -= InvokeEventModelViewChanged;
			
			var productionSubmodule = Model.GetProductionSubmodule();
			if (productionSubmodule != null)
				productionSubmodule.EventProductionProgressUpdated -= Refresh;
			
			var resource = ResourceManager.GetResource(ResourceManager.RadioBatteryResourceAsset.Data.ID);

			if (resource)
				resource.ValueChanged -= Refresh;

			// With Model cleared, a second UnbindFromModel returns at once, so OnDisable followed
			// by Set does not unsubscribe twice.
			Model = null;
		}

		/// <summary>
		/// Select a listening mode when a transmission has ended
		/// </summary>
		private void SetDefaultTransmissionResourceOnTransmissionEnd()
		{
			// A disabled status while still searching keeps the chosen mode.
			if (Model.CurrentTransmissionStatus ==
			    PCBuildingFunctionModuleTransmissionHandler.TransmissionStatus.Disabled && !Model.IsSearching)
			{
				SelectListeningMode();
				
				if(TransmissionChoiceToggleGroup)
				{
					// Turning every toggle off and refreshing their visuals makes the UI choice
					// match listening mode.
					TransmissionChoiceToggleGroup.SetAllTogglesOff();
					TransmissionChoiceToggleGroup.ForceRefreshVisualsOnToggles();
				}
			}
		}
		
		private void Refresh()
		{
			InvokeEventModelViewChanged();
		}

		// Change Detection
		private void Refresh(PCResource a)
		{
			// Adapts ValueChanged's signature to the parameterless refresh; the argument is
			// ignored.
			Refresh();
		}

		// Change Detection
		private void Refresh(PCBuildingFunctionModuleProductionSubmodule obj)
		{
			Refresh();
		}

		public void StartListening()
		{
			Model.RequestReceiving();
			
			InvokeEventModelViewChanged();
		}

		/// <summary>
		/// Unlike SelectResourceForBroadcast, this asks the handler at once and leaves the local
		/// mode fields alone.
		/// </summary>
		public void SelectResource(KeyValuePair<PCResource, int> resourceValuePair)
		{
			Model.RequestBroadcastingResource(resourceValuePair.Key);
		}

		public void SelectTribe(PCCitizenTribe tribe)
		{
			Model.RequestBroadcastingTribe(tribe);
		}
		
		/// <summary>
		/// Gets called when the player presses to button to S E E K . .
		/// </summary>
		public void StartTransmission()
		{
			//set the AnyTransmissionDone on the quest manager state so we can know when the player has transmitted at least one time
			QuestManager.GetState().AnyTransmissionDone = true;
			
			// The bar stays on until DisableProgressBar or OnDisable clears it, and while it is on
			// TransmissionButtonEnabled is false.
			_ProgressBarEnabled = true;

			InvokeEventModelViewChanged();
			
			// Listening goes through StartListening, which raises the view-changed event a second
			// time. Resource mode broadcasts ResourceForBroadcasting. Otherwise citizens are
			// requested.
			if (!IsBroadcastingSelected)
			{
				StartListening();
				return;
			}
				
			if (IsStandardResourceSelected)
			{
				Model.RequestBroadcastingResource(ResourceForBroadcasting);
				return;
			}
			
			Model.RequestBroadcastingCitizen();
		}

		/// <summary>
		/// Sets the Broadcast mode
		/// </summary>
		/// <param name="resourceValuePair"></param>
		public void SelectResourceForBroadcast(KeyValuePair<PCResource, int> resourceValuePair)
		{
			IsBroadcastingSelected = true;
			IsStandardResourceSelected = true;

			// Only the key is used; the int value is ignored.
			ResourceForBroadcasting = resourceValuePair.Key;
			
			BroadcasButtonString    = ResourceForBroadcasting.GetName;
			
			BroadcastButtonStringKey = ResourceForBroadcasting.GetNameKey;
			
			InvokeEventModelViewChanged();
		}

		/// <summary>
		/// Sets the Broadcast(for people) mode
		/// </summary>
		public void SelectPeopleForBroadcast()
		{
			IsBroadcastingSelected = true;
			IsStandardResourceSelected = false;
			ResourceForBroadcasting = null;

			BroadcasButtonString =
				PC.Extensions.LocalizationExtensionMethods.GetTranslationFromId(LocalizationStaticKeys
					.RADIOPANEL_Transmission_CitizensButtonLabel);
			
			BroadcastButtonStringKey = LocalizationStaticKeys.RADIOPANEL_Transmission_CitizensButtonLabel;
			
			InvokeEventModelViewChanged();
		}

		public void SelectListeningMode()
		{
			IsBroadcastingSelected = false;
			IsStandardResourceSelected = false;
			ResourceForBroadcasting = null;

			BroadcasButtonString =
				PC.Extensions.LocalizationExtensionMethods.GetTranslationFromId(LocalizationStaticKeys
					.RADIOPANEL_Transmission_AnythingButtonLabel);
			
			BroadcastButtonStringKey = LocalizationStaticKeys.RADIOPANEL_Transmission_AnythingButtonLabel;

			InvokeEventModelViewChanged();
		}
		
		/// <summary>
		/// Call reset state manually when calling create transmission multiple times
		/// </summary>
		public void OnDisable()
		{
			// Resetting here lets the next StartTransmission show the bar afresh; the view model
			// stays unbound until Set is called again.
			_ProgressBarEnabled = false;

			UnbindFromModel();
		}

		public void FocusPointOfInterest()
		{
			PCBuildingFunctionModuleTransmissionHandler transmissionHandler = this.Model as PCBuildingFunctionModuleTransmissionHandler;
			transmissionHandler.Focus();
		}
		
		public void DisableProgressBar()
		{
			// The mode reset runs first, so the refresh below already shows listening mode when
			// the transmission has ended.
			SetDefaultTransmissionResourceOnTransmissionEnd();

			_ProgressBarEnabled = false;
			InvokeEventModelViewChanged();
		}
	}
}
