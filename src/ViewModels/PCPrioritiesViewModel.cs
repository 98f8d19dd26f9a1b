/*
 * Backs the priority controls for one logistic priority object: a top-priority button, a very-high
 * toggle and a selectable list of priority levels. Player choices are written back through
 * SetPriority or SetTopPriority. Set stores the priority as both Priority and Model, recomputes
 * the top-priority flag and icon, and subscribes to the logistic manager's global top-priority
 * change event. Assigning a BuildingInstance that has derelict modules subscribes to the
 * scavenging-started event. Both subscriptions are removed in OnDisable and when Set receives
 * null, and each change ends in InvokeEventModelViewChanged so bindings re-read the properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PC.Buildings;
using PC.Conditions;
using PC.Extensions;
using PC.Logistics;
using PC.UI;
using UnityEngine;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels {

    public class PCPrioritiesViewModel : MVVMGenericDefaultViewModel<PCLogisticPriority> {

        [Inject]
        private PCDefaults Defaults;

        [Inject(Id = "CoreEventHighPrioritySetByPlayer")]
        private VM.VMEventVoid CoreEventHighPrioritySetByPlayer;

        [Inject(Id = "CoreEventScavengingStarted")]
        private VM.VMEventVoid CoreEventScavengingStarted;

        [Inject]
        private PCLogisticManager LogisticManager;

        /// <summary>
        /// Cached list of level indices, built on the first read of Priorities.
        /// </summary>
        private List<int> _Priorities;

        public PCBuildingInstance _BuildingInstance;

        public PCLogisticPriority Priority { get; private set; }

        [MVVMBiding]
        public bool IsCurrentlyTopPriority { get; set; }

        [MVVMBiding]
        public List<int> Priorities {
            get {
                if (_Priorities == null) {
                    _Priorities = new List<int>(Defaults.Data.WorkforcePrioritiesCount);
                    for (int i = 0; i < Defaults.Data.WorkforcePrioritiesCount; i++) {
                        _Priorities.Add(i);
                    }
                }

                return _Priorities;
            }
        }

        /// <summary>
        /// A null priority detaches both event handlers and clears Model, but Priority still points
        /// at the last object. Otherwise, the remove-then-add pair keeps a single handler when Set
        /// is called repeatedly.
        /// </summary>
        public override void Set(PCLogisticPriority priority) {
            if (priority == null) {
                LogisticManager.GetState().NonSerializedGlobalTopPriorityChangedEvent -= RefreshPriorityAndModel;
                CoreEventScavengingStarted.Event -= Refresh;
                Model = null;
                return;
            }

            Priority = priority;
            Model = priority;
            RefreshIsTopPriority();

            InvokeEventModelViewChanged();
            LogisticManager.GetState().NonSerializedGlobalTopPriorityChangedEvent -= RefreshPriorityAndModel;
            LogisticManager.GetState().NonSerializedGlobalTopPriorityChangedEvent += RefreshPriorityAndModel;
        }

        private void OnDisable() {
            LogisticManager.GetState().NonSerializedGlobalTopPriorityChangedEvent -= RefreshPriorityAndModel;
            CoreEventScavengingStarted.Event -= Refresh;
        }

        /// <summary>
        /// The signature matches the scavenging event, and the controller argument is discarded.
        /// </summary>
        private void Refresh(PCBuildingDerelictModulesController _) {
            RefreshPriorityAndModel();
        }

        private void RefreshPriorityAndModel() {
            RefreshIsTopPriority();
            InvokeEventModelViewChanged();
        }

        /// <summary>
        /// IsCurrentlyTopPriority is false without a model, and the icon follows it, so both are
        /// set together before bindings are notified.
        /// </summary>
        private void RefreshIsTopPriority() {
            IsCurrentlyTopPriority = Model && Model.IsTopPriority();
            PriorityIcon = IsCurrentlyTopPriority? Defaults.PriorityVisualDefinition.VeryHighPriority : Defaults.PriorityVisualDefinition.DefaultPriority;
        }

        public void PropagatePriority() {
            Priority.PropagatePriority();
        }

        /// <summary>
        /// On maps to level 4 and off maps to level 2. The player event fires only when the level
        /// rose: 2 to 4 fires, while 4 to 2 or 4 to 4 does not.
        /// </summary>
        public void HandleHighPriorityToggle(bool toggle) {
            int prioBefore = Priority.GetPriority();
            Priority.SetPriority(toggle? 4 : 2);
            if (Priority.GetPriority() > prioBefore) {
                CoreEventHighPrioritySetByPlayer?.Invoke();
            }

            InvokeEventModelViewChanged();
        }

        public void OnHighPriorityButton() {
            StartCoroutine(OnHighPriorityButtonDelayed());
        }

        /// <summary>
        /// Runs as a coroutine so the top-priority flag is re-read one frame after SetTopPriority
        /// rather than in the same frame.
        /// </summary>
        public IEnumerator OnHighPriorityButtonDelayed() {
            Priority.SetTopPriority();
            yield return null;
            RefreshIsTopPriority();
            InvokeEventModelViewChanged();
        }

        public void Refresh() {
            InvokeEventModelViewChanged();
        }

        [MVVMBiding]
        public bool IsVeryHighPriority => Priority.GetPriority() == 4;

        [MVVMBiding]
        public Sprite PriorityIcon { get; set; }

        [MVVMBiding]
        public string PriorityName => LocalizationStaticKeys.BUILDINGPANEL_Priority_VeryHigh.GetTranslationFromId();

        [MVVMBiding]
        public string PriorityDescription =>
            IsVeryHighPriority? LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_Reduce_Priority_Description.GetTranslationFromId() : LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_Boost_Priority_Description.GetTranslationFromId();

        [MVVMBiding]
        public PCBuildingInstance BuildingInstance {
            get => _BuildingInstance;

            set {
                _BuildingInstance = value;

                if (_BuildingInstance != null && _BuildingInstance.DerelictModulesController != null) {
                    CoreEventScavengingStarted.Event -= Refresh;
                    CoreEventScavengingStarted.Event += Refresh;
                }

                InvokeEventModelViewChanged();
            }
        }

        [MVVMBiding]
        public bool CanSetPriority {
            get {
                if (BuildingInstance != null && BuildingInstance.DerelictModulesController != null) {
                    return BuildingInstance.DerelictModulesController.IsAnyModuleDuringScavenging();
                }

                return true;
            }
        }

        [MVVMBiding]
        public bool PriorityButtonActive => CanSetPriority && !IsCurrentlyTopPriority;

        [MVVMBiding]
        public string PriorityTooltipDescription {
            get {
                if (!CanSetPriority) {
                    return LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_BuildingTopPriorityNoTasksTooltipDescription.GetTranslationFromId();
                }

                if (BuildingInstance && BuildingInstance.DerelictModulesController != null) {
                    return LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_BuildingTopPriorityTooltipDescription.GetTranslationFromId();
                }

                if (Model) {
                    if (Model.PriorityProvider is PCConstructionProductionCycleCommand or PCDeconstructionProductionCycleCommand) {
                        return LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_ConstructionModeTopPriorityTooltipDescription.GetTranslationFromId();
                    }
                }

                return LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_BuildingSetMaterialsAndProductsTopPriorityTooltipDescription.GetTranslationFromId();
            }
        }

        /// <summary>
        /// A new tuple is built on each read, with a null string array.
        /// </summary>
        [MVVMBiding]
        public Tuple<PCDataHyperlinksTuple.EDestination, PCDataHyperlinksTuple.EChildDestination, string[]> CustomHyperlink => new(PCDataHyperlinksTuple.EDestination.Data_Game, PCDataHyperlinksTuple.EChildDestination.Data_Game_Logistics, null);
    }
}
