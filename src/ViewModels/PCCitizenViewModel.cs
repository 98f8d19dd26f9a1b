/*
 * Presents one citizen slot of a building panel: it holds a citizen model plus the building
 * instance it belongs to, and exposes bindable flags, colours, icons and localized texts for an
 * empty, occupied, working, relocating, injured or hospitalized slot. Set moves the citizen
 * state-change subscription to the new model, rebinds to the building's shelter module so
 * accommodation changes refresh the owning ShelterViewModel, then raises a view change. Pointer
 * enter and exit mark the slot hovered and publish its citizen to the injected CitizenManager as
 * the highlighted one. TryUnhover clears that highlight and runs on pointer exit, on shelter
 * unbinding and on disable. ForcedSet keeps bindings evaluating for an empty slot after the model
 * is cleared.
 */
using PC.Citizens;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using VM;
using PC.Citizens.Needs;
using VM.MVVM;
using Zenject;
using System;
using Rewired;
using PC.Sports;
using UnityEngine.EventSystems;
using PC.TutorialImplementations;
using System.Data.SqlTypes;
using PC.MainGame;
using PC.Buildings;
using System.Linq;
using PC.Conditions;
using PC.Extensions;
using LocalizationExtensionMethods = PC.Extensions.LocalizationExtensionMethods;
using PC.Progress;

namespace PC.ViewModels
{
    public class PCCitizenViewModel : MVVMGenericDefaultViewModel<PCCitizen>, IPointerEnterHandler, IPointerExitHandler
    {
        [Inject]
        private PCCitizenManager CitizenManager;
        
        
        /// <summary>
        /// Setting this only raises a view change; it does not rebind the shelter, which happens in
        /// Set, so assign BuildingInstance before calling Set if the shelter subscription should
        /// follow it.
        /// </summary>
        private PCBuildingInstance _BuildingInstance;
        public PCBuildingInstance BuildingInstance
        {
            get => _BuildingInstance;
            set
            {
                _BuildingInstance = value;
                InvokeEventModelViewChanged();
            }
        }
        
        [SerializeField]
        private MVVMBindProperty BuildingInstanceBinder;
        [SerializeField]
        private PCServiceSlotViewModel SlotViewModel;
        /// <summary>
        /// Refresh calls this without a null check, so it must be assigned before the bound shelter
        /// raises its accommodation event.
        /// </summary>
        public PCShelterViewModel ShelterViewModel { get; set; }
        
        /// <summary>
        /// Shelter provider currently subscribed to, kept so the same Refresh handler can be
        /// removed later.
        /// </summary>
        private IPCBuildingFunctionModuleShelterCitizensHolderProvider Shelter;
        
        [SerializeField]
        public UnityEvent EventPointerEnter;
        
        [SerializeField]
        public UnityEvent EventPointerExit;
        
        /// <summary>
        /// When true, Set subscribes to the citizen's state-change event so bindings update live
        /// instead of only on Set.
        /// </summary>
        [SerializeField]
        private bool RefreshOnCitizenStateChanged;

        public bool ThisViewIsHovered { get; set; }

        /// <summary>
        /// True after a null Set or after OnDisable; IsModelNotNull then still reports a model so
        /// the bindings of an empty slot keep being read.
        /// </summary>
        private bool ForcedSet;

        /// <summary>
        /// The old citizen is unsubscribed before Model is replaced; otherwise it would keep
        /// raising view changes on this slot after being swapped out.
        /// </summary>
        public override void Set(PCCitizen model)
        {
            if (Model)
            {
                Model.EventNonSerializedCitizenStateChanged -= InvokeEventModelViewChanged;
            }

            Model = model;

            ForcedSet = model == null;
            
            if (Model && RefreshOnCitizenStateChanged)
            {
                Model.EventNonSerializedCitizenStateChanged += InvokeEventModelViewChanged;
            }

            // Unbinding first leaves Shelter null, so TryBindToShelter subscribes anew whenever
            // the building has a shelter function.
            UnbindFromShelter();
            TryBindToShelter();

            InvokeEventModelViewChanged();
        }

        private void TryBindToShelter()
        {
            // Without a building there is nothing to bind, and Shelter stays null from the unbind.
            if (BuildingInstance == null)
            {
                return;
            }
            
            
            var shelter = BuildingInstance.GetFunctionInstanceByType<IPCBuildingFunctionModuleShelterCitizensHolderProvider>();
            // If the building has no shelter function, the lookup returns null, which equals the
            // already cleared Shelter, so nothing is subscribed.
            if (Shelter != shelter)
            {
                Shelter = shelter;
                // Removing before adding keeps Refresh registered at most once on this module.
                Shelter.CitizensHolderModule.EventAccommodatedCitizensValueChanged -= Refresh;
                Shelter.CitizensHolderModule.EventAccommodatedCitizensValueChanged += Refresh;
            }
        }

        /// <summary>
        /// The hover is dropped as well, since the slot's content is about to change.
        /// </summary>
        private void UnbindFromShelter()
        {
            if (Shelter != null)
            {
                Shelter.CitizensHolderModule.EventAccommodatedCitizensValueChanged -= Refresh;
                TryUnhover();
            }

            Shelter = null;
        }

        /// <summary>
        /// The optional parameter lets this match the accommodation event and still be callable
        /// with no argument; the holder is ignored and the whole shelter view refreshes.
        /// </summary>
        private void Refresh(PCBuildingFunctionModuleCitizensHolder holder = null)
        {
            ShelterViewModel.Refresh();
        }

        private bool BuildingInstanceHasShelterFunction => Model != null
                                                        && BuildingInstance != null
                                                        && BuildingInstance.GetFunctionInstanceByType<IPCBuildingFunctionModuleShelterCitizensHolderProvider>() != null;

        /// <summary>
        /// True whenever a citizen model is assigned, through the model's bool conversion.
        /// </summary>
        [MVVMBiding]
        public bool CitizenInResidence => Model;

        /// <summary>
        /// Returns raw localization keys, while the translated variant below resolves the same
        /// Full/Empty choice to text.
        /// </summary>
        [MVVMBiding]
        public string CitizenShelterSlotEmptyOrOccupiedDescription
        {
            get
            {
                if (!CitizenInResidence)
                {
                    return LocalizationStaticKeys.BUILDINGPANEL_Shelter_SlotDescription_Empty;
                }
                    return LocalizationStaticKeys.BUILDINGPANEL_Shelter_SlotDescription_Full;
            }
        }

        [MVVMBiding]
        public string CitizenShelterSlotEmptyOrOccupiedDescriptionTranslated => CitizenInResidence ?
            LocalizationExtensionMethods.GetTranslationFromId(LocalizationStaticKeys.BUILDINGPANEL_Shelter_SlotDescription_Full) :
            LocalizationExtensionMethods.GetTranslationFromId(LocalizationStaticKeys.BUILDINGPANEL_Shelter_SlotDescription_Empty);

        [MVVMBiding]
        public string ShelterSlotName => LocalizationStaticKeys.BUILDINGPANEL_Shelter_SlotName;

        /// <summary>
        /// Compares the building's primary workforce with the citizen's workplace; it reads
        /// BuildingInstance whenever a model is set.
        /// </summary>
        [MVVMBiding]
        public bool CitizenInWorkplace => Model != null && BuildingInstance.GetPrimaryWorkforce() == Model.Workplace;

        /// <summary>
        /// True while the citizen is in the shelter module's relocation list, so it depends on the
        /// building having a shelter function.
        /// </summary>
        [MVVMBiding]
        public bool CitizenMoving => Model != null 
                                       && BuildingInstance.GetFunctionInstanceByType<IPCBuildingFunctionModuleShelterCitizensHolderProvider>().CitizensHolderModule.CitizensDuringRelocation.Contains(Model);

        [MVVMBiding]
        public Color CitizenTribeColor => Model != null ? Model.Tribe.MainColor : Color.clear;

        /// <summary>
        /// Excluding hospitalized citizens means exactly one of CitizenInjured, CitizenHospitalized
        /// and ShowStandardIcon is true for any slot.
        /// </summary>
        [MVVMBiding]
        public bool CitizenInjured => Model != null && Model.IsInjured && !CitizenHospitalized;

        [MVVMBiding]
        public bool CitizenHospitalized => Model != null && Model.CitizenDiseaseManager.IsHealingOrIsolated();

        [MVVMBiding]
        public bool ShowStandardIcon => !CitizenInjured && !CitizenHospitalized;

        /// <summary>
        /// The active function's need-fulfilment IDs decide the text: healing wins over isolation,
        /// and anything else counts as leisure. With a citizen that has needs, the
        /// HealingActivityProgress placeholder gets the slot's health bar as a rounded percent, so
        /// 0.456 becomes "46". The isolation text takes no placeholder. Without a citizen, or when
        /// its needs are empty, a ready-slot or ready-spot text is chosen instead.
        /// </summary>
        [MVVMBiding]
        public string HealingProgressDescription
        {
            get
            {
                var text = "";
                var dict = new Dictionary<string, string>();
                var isHealing = BuildingInstance.ActiveFunction.Function.NeedFulfillment.Any(n => n.Item1 == PCServiceSlotViewModel.HealingFulfillmentId);
                var isIsolating = BuildingInstance.ActiveFunction.Function.NeedFulfillment.Any(n => n.Item1 == PCServiceSlotViewModel.IsolationFulfillmentId);
                if (Model && !Model.NeedManager.Needs.IsNullOrEmpty())
                {
                    var healthProgressValue = Mathf.RoundToInt(SlotViewModel.HealthNeedBarValue * 100f);
                    dict.Add("HealingActivityProgress", healthProgressValue.ToString());
                    if (isHealing)
                    {
                        text = LocalizationExtensionMethods.GetTranslationFromId(LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_HealingProgressDescription, dict);
                    }
                    else if (isIsolating)
                    {
                        text = LocalizationExtensionMethods.GetTranslationFromId(LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_IsolationTreatmentDescription);
                    }
                    else
                    {
                        text = LocalizationExtensionMethods.GetTranslationFromId(LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_LeisureProgressDescription, dict);
                    }
                }
                else
                {
                    text = (isHealing || isIsolating) ? 
                        LocalizationExtensionMethods.GetTranslationFromId(LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_HealingReadySlot) : 
                        LocalizationExtensionMethods.GetTranslationFromId(LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_LeisureReadySpot);
                }
                return text;
            }
        }
                
        /// <summary>
        /// Uses the fixed colour given here when the slot is neither the citizen's residence nor
        /// its workplace, otherwise opaque white.
        /// </summary>
        [MVVMBiding]
        public Color SlotColor => !CitizenInResidence && !CitizenInWorkplace ? new Color(0.5411765f, 0.5490196f, 0.5607843f) : new Color(1, 1, 1, 1f);

        [MVVMBiding]
        public Sprite CitizenTribeIcon => Model != null? Model.Tribe.EmblemIcon : null;

        /// <summary>
        /// ForcedSet widens the base check so a deliberately emptied slot is still treated as set.
        /// </summary>
        protected override bool IsModelNotNull()
        {
            return base.IsModelNotNull() || ForcedSet;
        }

        /// <summary>
        /// Unhovering runs while Model is still assigned, so the manager's highlight is cleared
        /// only if it points at this citizen. Clearing the model with ForcedSet set then lets the
        /// final view change render an empty slot.
        /// </summary>
        private void OnDisable()
        {
            TryUnhover();
            UnbindFromShelter();
            if (Model)
            {
                Model.EventNonSerializedCitizenStateChanged -= InvokeEventModelViewChanged;
            }
            Model = null;
            ForcedSet = true;
            InvokeEventModelViewChanged();
        }

        /// <summary>
        /// Publishes Model as the highlighted citizen even when it is null, so hovering an empty
        /// slot clears any previous highlight.
        /// </summary>
        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            EventPointerEnter?.Invoke();
            ThisViewIsHovered = true;
            if (CitizenManager)
            {
                CitizenManager.HighlightedCitizenSlot = Model;
            }
        }
        
        public virtual void OnPointerExit(PointerEventData eventData)
        {
            TryUnhover();
        }

        /// <summary>
        /// Acts only when this view is hovered, so the repeated calls from OnPointerExit,
        /// UnbindFromShelter and OnDisable fire EventPointerExit once. The manager highlight is
        /// cleared only when this slot has no citizen or the highlight is this citizen, so a
        /// highlight set by another slot survives.
        /// </summary>
        private void TryUnhover()
        {
            if (ThisViewIsHovered)
            {
                EventPointerExit?.Invoke();
                ThisViewIsHovered = false;
                if (CitizenManager)
                {
                    if (!Model || (Model != null && Model == CitizenManager.HighlightedCitizenSlot))
                    {
                        CitizenManager.HighlightedCitizenSlot = null;
                    }
                }
            }
        }

        /// <summary>
        /// True when WorkPlaceStructure resolves to a structure.
        /// </summary>
        [MVVMBiding]
        public bool AnyWorkingPlace => WorkPlaceStructure;

        /// <summary>
        /// Fills the BuildingName placeholder with the translated name of the workplace structure;
        /// it is an empty string when there is none.
        /// </summary>
        [MVVMBiding]
        public string WorkingPlaceLabel => AnyWorkingPlace
            ? LocalizationExtensionMethods.GetTranslationFromId(LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_WorkingPlaceLabel, new Dictionary<string, string>
            {
                { "BuildingName", LocalizationExtensionMethods.GetTranslationFromId(WorkPlaceStructure.GetNameKey())}
            })
            : "";

        /// <summary>
        /// Walks citizen, workplace, current function, building instance and then structure,
        /// returning null at the first missing link.
        /// </summary>
        [MVVMBiding]
        public PCStructureInstance WorkPlaceStructure
        {
            get
            {
                if (!Model)
                {
                    return null;
                }

                var workplace = Model.Workplace;

                if (!workplace)
                {
                    return null;
                }

                var currentFunction = workplace.CurrentFunction;
                if (!currentFunction)
                {
                    return null;
                }

                var buildingInstance = currentFunction.BuildingInstance;
                if (!buildingInstance)
                {
                    return null;
                }

                return buildingInstance.ProvideStructureInstance;
            }
        }
    }
}
