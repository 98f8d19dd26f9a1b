/*
 * Exposes one building's workforce to a UI panel: worker counts, slot and efficiency lists, active
 * traits, tribe preference, emergency shift and logistic priority. Set stores the
 * building/workforce pair and subscribes to the workforce's change events and to the trait state's
 * activation event, so later changes raise the model-view-changed event and bound views re-read
 * the properties. Every bound getter computes its value when read. The view event handlers change
 * the workforce or the building's priority and then raise the same event. OnDisable unsubscribes
 * and clears the model, so the next Set subscribes again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PC.Citizens;
using PC.Traits;
using UnityEngine;
using UnityEngine.Events;
using PC.Extensions;
using PC.Laws;
using VM;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
	public class PCBuildingWorkforceViewModel : MVVMGenericDefaultViewModel<KeyValuePair<PCBuildingInstance, PCCitizenWorkforce>>
	{
		[Inject]
		private PCTraitsManager TraitsManager;
		[Inject]
		private PCCitizenManager CitizenManager;
		[Inject]
		private PCLawManager LawManager;

		[Inject(Id = "CoreEventEmergencyShiftToggledOn")]
		private VMEventVoid CoreEventEmergencyShiftToggledOn;
		[Inject]
		private PCDefaults Defaults;

		[field: SerializeField]
		public PCBuildingInstance BuildingInstance { get; set; }

		[field: SerializeField]
		[MVVMBiding]
		public PCCitizenWorkforce Workforce { get; set; }

		[MVVMBiding]
		public int PreferredTribeIndex
		{
			get
			{
				// Index into the active tribe list, e.g. active [A, B, C] with preference C gives
				// 2. Without a workforce, without a preference, or with a preferred tribe that is
				// no longer active, it falls back to 0, which is the same value as the first
				// tribe.
				if(Workforce && Workforce.PreferredTribe != null && CitizenManager.GetState().GetActiveTribes().Contains(Workforce.PreferredTribe))
				{
					return CitizenManager.GetState().GetActiveTribes().IndexOf(Workforce.PreferredTribe);
				}
				return 0;
			}
		}

		[SerializeField]
		private UnityEvent ViewModelInitialized;

		/// <summary>
		/// Created on the first Set and reused for every later model; ActiveTraits reads it.
		/// </summary>
		private TraitInstanceSelectionPipeline TraitsSelector;

		public override void Set(KeyValuePair<PCBuildingInstance, PCCitizenWorkforce> model)
		{
			BuildingInstance = model.Key;
			Workforce = model.Value;

			// BindToModel reads Model as the previously bound pair to compare against and
			// unsubscribe from, so it is called before base.Set.
			BindToModel(model);

			// Created once and kept across models, with its building filter registered once.
			if(TraitsSelector == null)
			{
				TraitsSelector = new TraitInstanceSelectionPipeline();
				TraitsSelector.Register(new TraitAffectingBuildingWithIDFilter());
			}

			base.Set(model);

			// Raised after base.Set, so listeners see the new pair.
			ViewModelInitialized?.Invoke();
		}

		private void BindToModel(KeyValuePair<PCBuildingInstance, PCCitizenWorkforce> model)
		{
			// A null workforce subscribes to nothing and leaves any earlier subscriptions in
			// place.
			if(model.Value == null)
			{
				return;
			}

			//Do not rebind an model
			if(model.Value == Model.Value)
			{
				return;
			}

			// Detach from the previous workforce first, so it no longer triggers refreshes here.
			UnbindFromModel();

			model.Value.EventCitizenAdded += Refresh;
			model.Value.EventCitizenRemoved += Refresh;
			model.Value.EventWorkforceValueChanged += Refresh;
			model.Value.EventNonSerializedUnskilledWorkSlotsChanged += Refresh;

			// Removing before adding keeps a single trait subscription, even when this view model
			// was already subscribed.
			TraitsManager.GetState().EventActiveTraitsChanged -= OnActiveTraitsChanged;
			TraitsManager.GetState().EventActiveTraitsChanged += OnActiveTraitsChanged;
		}

		private void UnbindFromModel()
		{
			if(Model.Value == null)
			{
				return;
			}

			Model.Value.EventCitizenAdded -= Refresh;
			Model.Value.EventCitizenRemoved -= Refresh;
			Model.Value.EventWorkforceValueChanged -= Refresh;
			Model.Value.EventNonSerializedUnskilledWorkSlotsChanged -= Refresh;

			TraitsManager.GetState().EventActiveTraitsChanged -= OnActiveTraitsChanged;
		}

		public void ToggleEmergencyShift(bool value)
		{
			// The toggle is ignored, with no refresh, unless there is a workforce and the law
			// state allows the extended shift.
			if(!Workforce || !LawManager.GetState().IsAvailableExtendedShift)
			{
				return;
			}

			bool oldEmergencyShift = Workforce.IsEmergencyShiftEnabled;

			Workforce.IsEmergencyShiftEnabled = value;

			// The core event fires only on an off-to-on change; turning the shift off, or setting
			// it on again, does not fire it.
			if(value && oldEmergencyShift != value)
			{
				CoreEventEmergencyShiftToggledOn?.Invoke();
			}

			Refresh();
			
			// Also notifies daily-production listeners, because the shift state is raised with the
			// production change.
			Workforce.RaiseEventResourceDailyProductionChanged();
		}

		private void Refresh()
		{
			InvokeEventModelViewChanged();
		}

		/// <summary>
		/// These overloads match the signatures of the workforce events, so each event can call a
		/// Refresh directly.
		/// </summary>
		private void Refresh(PCCitizenWorkforce obj)
		{
			InvokeEventModelViewChanged();
		}

		private void Refresh(PCCitizenWorkforce arg1, PCCitizen arg2)
		{
			InvokeEventModelViewChanged();
		}

		#region Emergency Shift
		[MVVMBiding]
		public bool IsEmergencyShiftEnabled
		{
			get
			{
				if(Workforce == null)
				{
					return false;
				}
				return Workforce.IsEmergencyShiftEnabled;
			}
		}

		[MVVMBiding]
		public string Building_EmergencyShiftTitle
		{
			get
			{
				if(!Workforce)
					return "";

				return LocalizationStaticKeys.BUILDINGPANEL_Building_EmergencyShift.GetTranslationFromId();
			}
		}

		[MVVMBiding]
		public string Building_EmergencyShiftHeader
		{
			get
			{
				return "";
			}
		}

		[MVVMBiding]
		public string Building_EmergencyShiftDescription
		{
			get
			{
				if(!Workforce)
					return "";

				return LocalizationStaticKeys.BUILDINGPANEL_Building_EmergencyShiftDescription.GetTranslationFromId();
			}
		}

		[MVVMBiding]
		public string Building_EmergencyShiftToggle
		{
			get
			{
				if(!Workforce)
					return "";

				// While the law is unavailable, the toggle shows a warning text instead of an
				// on/off label.
				if(!IsAvailableExtendedShift)
				{
					return LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_ExtendedShiftButtonInactiveWarning.GetTranslationFromId();
				}

				// The label names the action the toggle performs: "on" while the shift is off, and
				// "off" while it is on.
				return !Workforce.IsEmergencyShiftEnabled ? LocalizationStaticKeys.BUILDINGPANEL_Building_EmergencyShiftToggleOn.GetTranslationFromId() : LocalizationStaticKeys.BUILDINGPANEL_Building_EmergencyShiftToggleOff.GetTranslationFromId();
			}
		}

		[MVVMBiding]
		public string Building_EmergencyShift
		{
			get
			{
				if(!Workforce)
					return "";

				return !Workforce.IsEmergencyShiftEnabled ? LocalizationStaticKeys.BUILDINGPANEL_Building_EmergencyShift.GetTranslationFromId() : LocalizationStaticKeys.BUILDINGPANEL_Building_EmergencyShiftOn.GetTranslationFromId();
			}
		}
		#endregion Emergency Shift

		[MVVMBiding]
		public string WorkforceCountString
		{
			get
			{
				if(!Workforce)
					return "";
				// Assigned count over slot count, e.g. "3/5".
				return $"{Workforce.GetTotalWorkforceCount()}/{Workforce.GetWorkforceSlots()}";
			}
		}

		[MVVMBiding]
		public List<PCTraitInstance> ActiveTraits
		{
			get
			{
				if(!BuildingInstance)
				{
					return null;
				}

				// Only resource-production and police-point functions show traits; any other
				// function returns null. Activated traits of the matching type are passed through
				// the pipeline with the building id.
				if(BuildingInstance.ActiveFunction is PCBuildingFunctionResourceProduction)
				{
					var filteredValues = TraitsSelector.Process(TraitsManager.GetActivatedTraitsByType(PCDataTraitsTuple.EFunctionalType.BuildingProduction, true),
																BuildingInstance.Building.GetId());

					return filteredValues?.ToList();
				}
				else if(BuildingInstance.ActiveFunction is PCBuildingFunctionPolicePoint)
				{
					var filteredValues = TraitsSelector.Process(TraitsManager.GetActivatedTraitsByType(PCDataTraitsTuple.EFunctionalType.PoliceBuilding, true),
																BuildingInstance.Building.GetId());

					return filteredValues?.ToList();
				}

				return null;
			}
		}

		private void OnActiveTraitsChanged(PCTraitInstance trait, bool activation)
		{
			// Only production traits on a production building trigger a refresh; police trait
			// changes do not update this view.
			if(BuildingInstance && trait.FunctionalType == PCDataTraitsTuple.EFunctionalType.BuildingProduction && BuildingInstance.ActiveFunction is PCBuildingFunctionResourceProduction)
			{
				InvokeEventModelViewChanged();
			}
		}

		[MVVMBiding]
		public List<PCWorkerTypeData> Slots
		{
			get
			{
				List<PCWorkerTypeData> res = new List<PCWorkerTypeData>();

				// Without a cluster there is no cluster citizen manager to give each entry, so the
				// list stays empty.
				if(BuildingInstance == null || BuildingInstance.ClusterInfo == null || BuildingInstance.ClusterInfo.Cluster == null)
				{
					return res;
				}

				foreach(PCCitizenWorkforceSkillSlots workforceSkillsSlots in Workforce.WorkforceSkillsSlots)
				{
					res.Add(new PCWorkerTypeData(Workforce, BuildingInstance.ClusterInfo.Cluster.ClusterCitizenManager, workforceSkillsSlots));
				}

				return res;
			}
		}

		[MVVMBiding]
		public List<PCBuildingWorkerEfficiencyData> WorkerEfficiencies
		{
			get
			{
				List<PCBuildingWorkerEfficiencyData> res = new List<PCBuildingWorkerEfficiencyData>();
				// Empty slots are collected apart from the others and appended at the end. For
				// example, skill A with two workers and one free slot, and skill B with one worker
				// and two free slots, gives A, A, B, A-free, B-free, B-free.
				List<PCBuildingWorkerEfficiencyData> freeSlots = new List<PCBuildingWorkerEfficiencyData>();

				if(!Workforce)
				{
					return res;
				}

				PCBuildingFunctionModuleResourceProduction resourceProductionModule = null;

				// The module stays null when the active function provides no production module,
				// and every entry then receives null.
				var provider = BuildingInstance.ActiveFunction as IPCBuildingFunctionModuleResourceProductionProvider;

				if(provider != null)
				{
					resourceProductionModule = provider.GetResourceProductionModule();
				}

				foreach(PCCitizenWorkforceSkillSlots workforceSkillsSlots in Workforce.WorkforceSkillsSlots)
				{
					foreach(PCCitizen worker in workforceSkillsSlots.AssignedCitizens)
					{
						res.Add(new PCBuildingWorkerEfficiencyData(Workforce, workforceSkillsSlots, worker, workforceSkillsSlots.Skill, resourceProductionModule));
					}

					for(int i = 0; i < workforceSkillsSlots.FreeSlotsCount; i++)
					{
						freeSlots.Add(new PCBuildingWorkerEfficiencyData(Workforce, workforceSkillsSlots, null, workforceSkillsSlots.Skill, resourceProductionModule));
					}
				}

				res.AddRange(freeSlots);

				return res;
			}
		}

		[MVVMBiding]
		public List<PCCitizenTribe> ActiveTribes
		{
			get
			{
				return CitizenManager.GetActiveTribesList();
			}
		}

		[MVVMBiding]
		public bool HasMoreThanOneTribe
		{
			get
			{
				return CitizenManager.GetActiveTribes().Count > 1;
			}
		}

		[MVVMBiding]
		public bool HasMoreThanOneTribeAndNotEncampmentBuilding
		{
			get
			{
				// Encampment buildings hide the tribe choice even when several tribes are active.
				return HasMoreThanOneTribe && BuildingInstance && !(BuildingInstance.ActiveFunction is PCBuildingFunctionEncampment);
			}
		}

		[MVVMBiding]
		public string PanelHeaderKey
		{
			get
			{
				if(!IsInstitute)
				{
					return LocalizationStaticKeys.BUILDINGPANEL_Building_SlotTypeWorkers;
				}
				else
				{
					return LocalizationStaticKeys.BUILDINGPANEL_Institute_Guest_Name;
				}
			}
		}

		[MVVMBiding]
		public string CurrentWorkersCountString
		{
			get
			{
				return Workforce.WorkingCitizens.Count.ToString();
			}
		}

		[MVVMBiding]
		public string WorkersCapacityString
		{
			get
			{
				return "/" + Workforce.GetWorkforceSlots();
			}
		}

		[MVVMBiding]
		public bool IsAutomated
		{
			get
			{
				// Automation counts only when the workforce has a distributor and that
				// distributor's auto-assigner is enabled.
				return Workforce && Workforce.WorkforceDistributor && Workforce.WorkforceDistributor.WorkforceAutoAssigner.Enabled;
			}
		}

		[MVVMBiding]
		public bool IsManual
		{
			get
			{
				return !IsAutomated;
			}
		}

		[MVVMBiding]
		public bool IsScavengerCampLikeBuilding
		{
			get
			{
				return BuildingInstance && BuildingInstance.GetFunctionInstanceByType<PCBuildingFunctionScavengerCamp>();
			}
		}

		[MVVMBiding]
		public bool ShowWorkersManagement
		{
			get
			{
				// The management controls appear only for manually run buildings that have no
				// scavenger-camp function.
				return !IsScavengerCampLikeBuilding && IsManual;
			}
		}

		[MVVMBiding]
		public bool IsAvailableExtendedShift
		{
			get
			{
				return LawManager.GetState().IsAvailableExtendedShift;
			}
		}

		[MVVMBiding]
		public int CurrentLogisticPriorty
		{
			get
			{
				if(BuildingInstance == null)
					return 0;

				return BuildingInstance.LogisticPriority.GetPriority(false);
			}
		}

		[MVVMBiding]
		public bool CanIncreaseLogisticPriority
		{
			get
			{
				// The highest valid priority is one below the count, e.g. a count of 5 allows 0 to
				// 4.
				return CurrentLogisticPriorty < Defaults.WorkforcePrioritiesCount - 1;
			}
		}

		[MVVMBiding]
		public string GetPriorityLabel
		{
			get
			{
				// Maps 0 to 4 onto five labels; any other value, including negative ones, shows
				// the very-high label.
				switch(CurrentLogisticPriorty)
				{
					case 0:
						return LocalizationStaticKeys.BUILDINGPANEL_Priority_VeryLow.GetTranslationFromId();
					case 1:
						return LocalizationStaticKeys.BUILDINGPANEL_Priority_Low.GetTranslationFromId();
					case 2:
						return LocalizationStaticKeys.BUILDINGPANEL_Priority_Medium.GetTranslationFromId();
					case 3:
						return LocalizationStaticKeys.BUILDINGPANEL_Priority_High.GetTranslationFromId();
					case 4:
						return LocalizationStaticKeys.BUILDINGPANEL_Priority_VeryHigh.GetTranslationFromId();
				}
				return LocalizationStaticKeys.BUILDINGPANEL_Priority_VeryHigh.GetTranslationFromId();
			}
		}

		[MVVMBiding]
		public bool CanDecreaseLogisticPriorty
		{
			get
			{
				return CurrentLogisticPriorty > 0;
			}
		}

		/// <summary>
		/// Priority n lights bars one to n+1, so priority 2 makes One, Two and Three true, giving a
		/// cumulative fill.
		/// </summary>
		[MVVMBiding]
		public bool IsLogisticPriorityOne
		{
			get
			{
				return CurrentLogisticPriorty > -1;
			}
		}

		[MVVMBiding]
		public bool IsLogisticPriorityTwo
		{
			get
			{
				return CurrentLogisticPriorty > 0;
			}
		}

		[MVVMBiding]
		public bool IsLogisticPriorityThree
		{
			get
			{
				return CurrentLogisticPriorty > 1;
			}
		}

		[MVVMBiding]
		public bool IsLogisticPriorityFour
		{
			get
			{
				return CurrentLogisticPriorty > 2;
			}
		}

		[MVVMBiding]
		public bool IsLogisticPriorityFive
		{
			get
			{
				return CurrentLogisticPriorty > 3;
			}
		}

		[MVVMBiding]
		public bool IsInstitute
		{
			get
			{
				return BuildingInstance != null && BuildingInstance.ActiveFunction != null && BuildingInstance.ActiveFunction.Function.Type == PCDataBuildingsModesTuple.EFunctionType.Institute;
			}
		}

		#region View Events
		public void AddCitizenOfTribe(PCCitizenTribe tribe)
		{
			// Picks the first citizen of that tribe from the whole citizen list, or null if there
			// is none, and hands the choice to TryToAddWorker.
			Model.Value.TryToAddWorker(CitizenManager.GetState().Citizens.FirstOrDefault((PCCitizen citizen) => citizen.Tribe == tribe), null);
		}
		#endregion


		#region Unity Methods
		private void OnDisable()
		{
			UnbindFromModel();

			// Clearing the pair makes the next Set see a different workforce, so it subscribes
			// again even when the same workforce is shown.
			Model = new KeyValuePair<PCBuildingInstance, PCCitizenWorkforce>(null, null);
		}
		#endregion

		/// <summary>
		/// A model counts as present only when both the building and the workforce are set.
		/// </summary>
		protected override bool IsModelNotNull()
		{
			return Model.Key != null && Model.Value != null;
		}

		#region View Events
		public void OnPreferredTribeSelected(PCCitizenTribe tribe)
		{
			// For a non-null tribe, each slot first collects the workers of other tribes and then
			// closes them in one call, so AssignedCitizens is not changed while it is being
			// enumerated. A null tribe removes no one before the preference is set.
			if(tribe)
			{
				if(Workforce)
				{
					foreach(PCCitizenWorkforceSkillSlots slot in Workforce.WorkforceSkillsSlots)
					{
						List<PCCitizen> citizensToRemove = new List<PCCitizen>();

						foreach(PCCitizen citizen in slot.AssignedCitizens)
						{
							if(citizen.Tribe != tribe)
							{
								citizensToRemove.Add(citizen);
							}
						}

						slot.CloseSlots(citizensToRemove);
					}
				}
			}

			Workforce.SetPreferredTribeAndInvokeEventChanged(tribe);
		}

		public void OnDecreaseLogisticPriorityButton()
		{
			if(BuildingInstance != null)
			{
				if(BuildingInstance.LogisticPriority.GetPriority(false) > 0)
				{
					// Steps down from the same value that was just checked to be above 0, so the
					// priority never goes below 0.
					BuildingInstance.LogisticPriority.SetPriority(CurrentLogisticPriorty - 1);
					InvokeEventModelViewChanged();
				}
			}
		}

		public void OnIncreaseLogisticPriorityButton()
		{
			if(BuildingInstance != null)
			{
				if(BuildingInstance.LogisticPriority.GetPriority(false) < Defaults.WorkforcePrioritiesCount - 1)
				{
					BuildingInstance.LogisticPriority.SetPriority(CurrentLogisticPriorty + 1);
					InvokeEventModelViewChanged();
				}
			}
		}

		public void SetLogisticPriority(int priority)
		{
			if(BuildingInstance != null)
			{
				// Accepts only values from 0 up to one below WorkforcePrioritiesCount; other
				// values are ignored without a refresh.
				if(priority >= 0 && priority < Defaults.WorkforcePrioritiesCount)
				{
					BuildingInstance.LogisticPriority.SetPriority(priority);
					InvokeEventModelViewChanged();
				}
			}
		}

		public void OnCopyPriorityToOtherBuildingsButton()
		{
			// Copying happens only for automated buildings, and it sets this priority on every
			// instance of the same building, this one included.
			if(IsAutomated)
			{
				foreach(PCBuildingInstance building in BuildingInstance.Building.BuildingInstances)
				{
					building.LogisticPriority.SetPriority(CurrentLogisticPriorty);
				}
			}
		}
		#endregion
	}
}
