/*
 * Drives a Unity building panel for a derelict structure: it wraps a derelict-modules controller
 * and exposes bindable properties for scavenging, approaching, resources, tribes, infection chance
 * and tooltips. Set must run first; it moves event subscriptions from the old controller to the
 * new one, stores the controller as Model, builds the unlocked-resource set and subscribes to
 * manager events. Every subscribed handler ends in InvokeEventModelViewChanged so the view reads
 * the properties again. The unlocked-resource set is a private PCResourceSet created through the
 * factory; deposit change events keep it current, and OnDisable destroys it and drops the
 * subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PC.Buildings;
using PC.Citizens;
using PC.Descriptions;
using PC.Descriptions.Tutorial;
using PC.Extensions;
using PC.Logistics;
using PC.Modifiers;
using PC.TechTree;
using PC.Tokens;
using PC.Traits;
using VM.MVVM;
using Zenject;
using UnityEngine;
using UnityEngine.Events;

namespace PC.ViewModels
{
    public class PCDerelictViewModel : MVVMGenericDefaultViewModel<PCBuildingDerelictModulesController>
    {
        #region Injects
        [Inject] private PCTraitsManager TraitsManager;
        [Inject] private PCResourceSet.Factory ResourceSetFactory;
        [Inject] private PCLogisticManager LogisticManager;
        [Inject] private PCDefaults Defaults;
        /// <summary>
        /// Optional injection, so the lock properties check it for null before they read Value.
        /// </summary>
        [InjectOptional] private LazyInject<PCResourceManager> ResourceManager;
        [Inject] private PCTechTreeManager TechTreeManager;
        [Inject] private PCClusterManager ClusterManager;
        [Inject] private PCScavengeRequestsManager ScavengeRequestsManager;
        #endregion

        /// <summary>
        /// Set in the Unity inspector; OnResourceToggle refreshes it after the gather selection
        /// changes.
        /// </summary>
        [SerializeField] private PCDerelictScavengeActionViewModel ScavengeActionViewModel;
        private PCResourceSet CachedResourceSet;
        /// <summary>
        /// Raised when a module changes state or a scavenge completes, including when the resource
        /// deposit empties; other listeners get told after the view model has refreshed itself.
        /// </summary>
        public UnityEvent EventAnyDerelictModuleChangedState;

        /// <summary>
        /// Steps run in a set order: old-controller handlers are removed while Model still holds
        /// the old controller, because Resources and UnbindFromApproachRequestEvent read Model.
        /// Model is assigned before SetAvailableResources, because that method reads
        /// IsDuringScavenging, which reads Model. A null controller only clears the old
        /// subscriptions.
        /// </summary>
        public override void Set(PCBuildingDerelictModulesController derelictModulesController)
        {
            // Remove then add so repeated Set calls leave one handler; OnDisable removes it.
            TraitsManager.GetState().EventActiveTraitsChanged -= OnActiveTraitsChanged;
            TraitsManager.GetState().EventActiveTraitsChanged += OnActiveTraitsChanged;

            // Unsubscribe from events for the old model.
            if (Model != null)
            {
                Model.EventNonSerializedAnyModuleChangedState -= OnAnyDerelictModuleChangedState;
                Model.EventNonSerializedScavengeCompleted -= OnScavengeCompleted;
                Model.EventNonSerializedScavengeRequested -= InvokeEventModelViewChanged;
                Model.EventNonSerializedApproachAvailabilityChanged -= InvokeEventModelViewChanged;
                Model.EventNonSerializedKeyLockChanged -= RefreshAvailableResources;
                ClusterManager.GetState().EventNonSerializedClustersStateChanged -= InvokeEventModelViewChanged;
                if (Resources)
                {
                    Resources.EventResourceValueChanged -= ChangeResource;
                }

                // The deposit's empty event uses the same handler as scavenge completion, so it
                // has to be removed from the old deposit as well.
                var resourceDepositInstance = Model.RelatedBuildingInstance.ProvideStructureInstance.GetResourceDepositInstance();
                if (resourceDepositInstance)
                {
                    resourceDepositInstance.EventDepositEmpty -= OnScavengeCompleted;
                }

                UnbindFromApproachRequestEvent();
            }
            
            // The cluster-state subscription is added only for a non-null controller, and the
            // matching removal above runs only when a previous Model existed.
            if (derelictModulesController)
            {
                derelictModulesController.EventNonSerializedAnyModuleChangedState += OnAnyDerelictModuleChangedState;
                derelictModulesController.EventNonSerializedScavengeCompleted += OnScavengeCompleted;
                derelictModulesController.EventNonSerializedScavengeRequested += InvokeEventModelViewChanged;
                derelictModulesController.EventNonSerializedApproachAvailabilityChanged += InvokeEventModelViewChanged;
                derelictModulesController.EventNonSerializedKeyLockChanged += RefreshAvailableResources;
                ClusterManager.GetState().EventNonSerializedClustersStateChanged += InvokeEventModelViewChanged;

                var resourceDepositInstance = derelictModulesController.RelatedBuildingInstance.ProvideStructureInstance.GetResourceDepositInstance();
                if (resourceDepositInstance)
                {
                    resourceDepositInstance.EventDepositEmpty += OnScavengeCompleted;
                }
            }

            Model = derelictModulesController;
            
            SetAvailableResources(derelictModulesController);
            
            // Removing before adding keeps a single handler on the logistic-count event when Set
            // is called more than once.
            LogisticManager.GetState().NonSerializedLogisticActionsCountChangedEvent -= InvokeEventModelViewChanged;
            LogisticManager.GetState().NonSerializedLogisticActionsCountChangedEvent += InvokeEventModelViewChanged;
            InvokeEventModelViewChanged();

            // Runs after Model has been replaced, so it binds to the new controller's approach
            // request, if it has one.
            BindToApproachRequestEvent();
        }


        #region Resources
        /// <summary>
        /// Resources shown as scavengeable: the deposit contents minus what locked modules hold,
        /// kept without empty or human entries. It is null until the first successful
        /// SetAvailableResources and again after OnDisable.
        /// </summary>
        private PCResourceSet _UnlockedResources;
        /// <summary>
        /// Handler for key-lock changes: a key can unlock modules, so the set is rebuilt before the
        /// view refreshes. It does nothing while no controller is set.
        /// </summary>
        private void RefreshAvailableResources()
        {
            if (Model)
            {
                SetAvailableResources(Model);
                InvokeEventModelViewChanged();
            }
        }

        /// <summary>
        /// Each handler is removed before it is added, so calling this from both Set and Approach
        /// leaves one handler per request event.
        /// </summary>
        private void BindToApproachRequestEvent()
        {
            if (Model && Model.TryGetApproachRequest(out var request))
            {
                request.EventRequestStateChanged -= InvokeEventModelViewChanged;
                request.EventRequestStateChanged += InvokeEventModelViewChanged;
                request.EventRequestDisposed -= UnbindFromRequest;
                request.EventRequestDisposed += UnbindFromRequest;
                
            }
        }

        /// <summary>
        /// Runs when the request is disposed and detaches both handlers from that request.
        /// </summary>
        private void UnbindFromRequest(PCLogisticRequest request)
        {
            request.EventRequestDisposed -= UnbindFromRequest;
            request.EventRequestStateChanged -= InvokeEventModelViewChanged;
        }

        /// <summary>
        /// Only reaches a request that the controller still returns; a request already disposed has
        /// been unbound by UnbindFromRequest.
        /// </summary>
        private void UnbindFromApproachRequestEvent()
        {
            if (Model && Model.TryGetApproachRequest(out var request))
            {
                request.EventRequestStateChanged -= InvokeEventModelViewChanged;
                request.EventRequestDisposed -= UnbindFromRequest;
            }
        }

        /// <summary>
        /// Overload that matches the deposit's EventDepositEmpty signature; the deposit argument is
        /// ignored and the result is the same as a completed scavenge.
        /// </summary>
        private void OnScavengeCompleted(PCResourceDepositInstance obj)
        {
            InvokeEventModelViewChanged();
            EventAnyDerelictModuleChangedState.Invoke();
        }
        private void OnScavengeCompleted()
        {
            InvokeEventModelViewChanged();
            EventAnyDerelictModuleChangedState.Invoke();
        }
        /// <summary>
        /// Skips work while the GameObject is inactive. Only ModifyScavengeSpeed traits refresh the
        /// panel, matching the trait list in ActivatedModifyScavengeSpeedTraits.
        /// </summary>
        private void OnActiveTraitsChanged(PCTraitInstance trait, bool activation)
        {
            if (gameObject.activeSelf == false) return;
            if (trait.FunctionalType == PCDataTraitsTuple.EFunctionalType.ModifyScavengeSpeed)
            {
                InvokeEventModelViewChanged();
            }
        }

        private void OnAnyDerelictModuleChangedState(PCBuildingDerelictModulesController derelictModulesController)
        {
            InvokeEventModelViewChanged();
            EventAnyDerelictModuleChangedState.Invoke();
        }

        /// <summary>
        /// When nothing is unlocked, either because the set is missing or because it is empty, keys
        /// are used first so the scavenge request covers the modules they open. The set is then
        /// rebuilt, because IsDuringScavenging changes which modules count as locked.
        /// </summary>
        public void ScavengeDerelict()
        {
            if (!UnlockedResources || !UnlockedResources.ValueByResource.Any())
            {
                Model.UseKeys();
            }
            Model.RequestScavenge();
            
            if (Model)
            {
                SetAvailableResources(Model);
            }
            InvokeEventModelViewChanged();
        }

        public void CancelScavenging()
        {
            Model.CancelScavenge();
            InvokeEventModelViewChanged();
        }

        public void Approach()
        {
            Model.ApproachForEvent();
            InvokeEventModelViewChanged();
            BindToApproachRequestEvent();
        }

        /// <summary>
        /// Unbinds from the request before checking whether cancelling is allowed, so the panel
        /// stops listening to that request even when the cancel is refused.
        /// </summary>
        public void CancelApproach()
        {
            UnbindFromApproachRequestEvent();
            if (!Model.CanApproachBeCanceled()) return;

            Model.CancelEvent();
            InvokeEventModelViewChanged();
        }
        #endregion

        #region Biding Labels
        [MVVMBiding]
        public PCStructureInstance DerelictStructureInstance => Model.RelatedBuildingInstance.ProvideStructureInstance;
        
        [MVVMBiding]
        public float ScavengingProgress => Model.ScavengeProgressPercent > 0 ? Model.ScavengeProgressPercent : 0f;
        
        [MVVMBiding]
        public bool CanApproachForEventWithHumanResources
        {
            // True when an approach is possible and people are predicted. When no people are
            // predicted, it is true only if the deposit already holds a human resource with a
            // count above 0.
            get
            {
                if (Model.CanApproachForEvent(true, true))
                {
                    if (Model.PeopleWillBeFound() is false)
                    {
                        return HumanResourcesInDerelict.Value > 0;
                    }
                    return true;
                }
                return false;
            }
        }
        
        [MVVMBiding]
        public string EventWithoutTribeText
        {
            // Only the first unapproached module decides the text: the new-tribe text when an
            // approach with humans is possible, otherwise the without-tribe text. An empty module
            // list, or one where every module was approached, gives the already-approached text.
            get
            {
                foreach (var module in Model.DerelictModules)
                {
                    if (module.WasApproached == false)
                    {
                        if (CanApproachForEventWithHumanResources)
                        {
                            return LocalizationStaticKeys.BUILDINGPANEL_Derelict_NewTribeDiscovered.GetTranslationFromId();
                        }
                        return LocalizationStaticKeys.BUILDINGPANEL_Building_DerelictEventWithoutTribe.GetTranslationFromId();
                    }
                }

                return LocalizationStaticKeys.BUILDINGPANEL_Derelict_AlreadyApproached.GetTranslationFromId();
            }
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so this reads: (scavengeable and some resource
        /// selected) or (a key can be used, some module is seen and no event or request blocks
        /// scavenging). It also requires that no scavenge is running and that no module requires a
        /// tech.
        /// </summary>
        [MVVMBiding]
        public bool CanBeScavenged =>
            Model != null
            && (Model.RelatedBuildingInstance.DerelictModulesController.CanBeScavenged(true, true) && HasAnyResourcesSelectedForScavenge
                || Model.RelatedBuildingInstance.DerelictModulesController.CanUseAnyKey
                && DerelictModules.Any(module => module.IsStateConsideredSeen)
                && !Model.RelatedBuildingInstance.DerelictModulesController.IsScavengeBlockedByEventOrRequest())
            && IsDuringScavenging == false
            && Model.DerelictModules.All(m => m.DataInstance.Asset.Data.RequiredTech.IsNullOrEmpty());
        
        /// <summary>
        /// Same conditions as CanBeScavenged except the last one: at least one module must require
        /// a tech, so at most one of the two properties is true.
        /// </summary>
        [MVVMBiding]
        public bool CanBeScavengedUseTech =>
            Model != null
            && (Model.RelatedBuildingInstance.DerelictModulesController.CanBeScavenged(true, true) && HasAnyResourcesSelectedForScavenge
                || Model.RelatedBuildingInstance.DerelictModulesController.CanUseAnyKey
                && DerelictModules.Any(module => module.IsStateConsideredSeen)
                && !Model.RelatedBuildingInstance.DerelictModulesController.IsScavengeBlockedByEventOrRequest())
            && IsDuringScavenging == false
            && Model.DerelictModules.Any(m => !m.DataInstance.Asset.Data.RequiredTech.IsNullOrEmpty());
        
        [MVVMBiding]
        public bool HasAnyResourcesSelectedForScavenge => Model.HasAnyResourceSelectedForScavenge();

        [MVVMBiding]
        public bool IsDuringScavenging =>
            Model != null 
            && Model.RelatedBuildingInstance
            && Model.RelatedBuildingInstance.DerelictModulesController.IsAnyModuleDuringScavenging();
        
        [MVVMBiding]
        public bool CanCancelScavenge => IsDuringScavenging && Model.CanCancelScavenge;

        /// <summary>
        /// Not bound; the three approach-button properties below are built from it.
        /// </summary>
        private bool IsDuringApproaching => Model != null && Model.ApproachingEvent;

        [MVVMBiding] public bool ShowApproachButton => !IsDuringApproaching;
        [MVVMBiding] public bool ShowCancelApproachButton => Model.CanApproachBeCanceled();
        /// <summary>
        /// Shows the in-progress indicator instead of the cancel button once an approach is running
        /// and can no longer be cancelled.
        /// </summary>
        [MVVMBiding] public bool ShowApproachingInProgressIndicator => IsDuringApproaching && !Model.CanApproachBeCanceled();

        /// <summary>
        /// CanBeScavenged is already false during a scavenge, so in practice this equals "no
        /// scavenge is running".
        /// </summary>
        [MVVMBiding] public bool CanShowScavengeButton => CanBeScavenged || !IsDuringScavenging;
        [MVVMBiding] public bool ShouldCheckAndDisplayActionLimitsWarning => CanBeScavenged || CanApproach;

        [MVVMBiding]
        public bool ShowResources
        {
            // Resources are shown when any module is Idle or Unapproached and the unlocked set has
            // at least one entry.
            get
            {
                var derelictModulesController = Model.RelatedBuildingInstance.DerelictModulesController;
                return (derelictModulesController.IsStateReachedByAnyModule(PCBuildingDerelictModule.State.Idle)
                       || derelictModulesController.IsStateReachedByAnyModule(PCBuildingDerelictModule.State.Unapproached))
                       && UnlockedResources
                       && UnlockedResources.ValueByResource.Any();
            }
        }

        /// <summary>
        /// The tribe comes from the out parameter of IsHumanResource. Every predicate call writes
        /// it, so it holds the result for the last resource tested. When no resource is human, the
        /// default pair gives a count of 0. A missing deposit returns (null, 0).
        /// </summary>
        private KeyValuePair<PCCitizenTribe, int> HumanResourcesInDerelict
        {
            get
            {
                var resources = Resources;
                if (resources)
                {
                    PCCitizenTribe tribe = null;
                    var humanRes = resources.ValueByResource.FirstOrDefault(res => ResourceManager.Value.IsHumanResource(res.Key, out tribe));
                    return new KeyValuePair<PCCitizenTribe, int>(tribe, humanRes.Value);
                }
                return new KeyValuePair<PCCitizenTribe, int>(null, 0);
            }
        }
        
        [MVVMBiding]
        public bool ShowTribeInfoGroup
        {
            // Shown only when humans are present or predicted, and the resource section itself is
            // visible.
            get
            {
                if (Model)
                {
                    if (HumanResourcesInDerelict.Value > 0 || Model.PeopleWillBeFound())
                    {
                        return ShowResources;
                    }
                }
                return false;
            }
        }
        
        /// <summary>
        /// Exclusive with ShowTribeInfoGroup: the standard resource module appears only when
        /// resources are shown without the tribe group.
        /// </summary>
        [MVVMBiding]
        public bool ShowStandardResourcesModule => ShowTribeInfoGroup == false && ShowResources;

        [MVVMBiding]
        public bool ShowInfectionChanceLabel => InfectionChance > 0;

        /// <summary>
        /// InfectionChance is on a 0-100 scale; dividing by 100 suits the "0%" format, which
        /// multiplies by 100. For example, 60 becomes 0.6, which formats as "60%".
        /// </summary>
        [MVVMBiding]
        public string InfectionChanceString => (InfectionChance / 100).ToString("0%");

        private float InfectionChance
        {
            // Combines unlocked modules so that each one applies only to the chance left over. For
            // example, modules at 20 and 50 give 0 + (100-0)*0.2 = 20, then 20 + (100-20)*0.5 =
            // 60.
            get
            {
                float infectionChance = 0;
                
                foreach (var module in Model.DerelictModules.Where(module => module.IsLocked == false))
                {
                    infectionChance += CalculateInfectionChance(infectionChance, module.DataInstance.Asset.Data.ExplorationInfectionChance / 100);
                }

                return infectionChance;
            }
        }

        /// <summary>
        /// The module chance arrives as a fraction (the asset percent divided by 100), and the
        /// result is in percent points.
        /// </summary>
        private static float CalculateInfectionChance(float currentInfectionChance, float moduleInfectionChance)
        {
            return (100 - currentInfectionChance) * moduleInfectionChance;
        }

        [MVVMBiding]
        public bool IsScavenged => Model.IsStateReachedByAllModules(PCBuildingDerelictModule.State.Scavenged);
        
        /// <summary>
        /// Calls CanBeScavenged with both flags false, unlike CanBeScavenged, which passes true.
        /// The key path also requires that the derelict is reachable.
        /// </summary>
        [MVVMBiding]
        public bool IsScavengeButtonInteractable => 
            Model != null
            && (Model.RelatedBuildingInstance.DerelictModulesController.CanBeScavenged(false, false)
            || Model.RelatedBuildingInstance.DerelictModulesController.CanUseAnyKey && Model.IsReachable())
            && IsDuringScavenging == false;

        [MVVMBiding]
        public bool HasResources => UnlockedResources.ValueByResource.Any(pair => pair.Value > 0);

        [MVVMBiding]
        public string ApproachButtonTooltipText
        {
            // When the button is interactable, this returns the plain description. Otherwise it
            // lists every failing reason, with a blank line between reasons; for example, failing
            // shallow-water and logistic reachability gives two messages split by "\n\n". If no
            // reason applies, the result is an empty string.
            get
            {
                if (ApproachButtonInteractable)
                {
                    return LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_ApproachButtonDescription.GetTranslationFromId();
                }

                string buffer = "";

                if (Model && Model.CheckShallowWaterReachability() == false)
                {
                    buffer += LocalizationStaticKeys.BUILDINGPANEL_Derelict_CantBeScavenged_NoScavegerBoat.GetTranslationFromId();
                }
                
                if (Model && Model.CheckLogisticReachability() == false)
                {
                    if (buffer.IsNullOrEmpty() == false)
                    {
                        buffer += "\n\n";
                    }
                    buffer += LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_Scavenge_AreaNotReachable.GetTranslationFromId();
                }
                    
                if (Model && Model.CheckHighRegionReachability() == false)
                {
                    if (buffer.IsNullOrEmpty() == false)
                    {
                        buffer += "\n\n";
                    }
                    buffer += LocalizationStaticKeys.BUILDINGPANEL_Derelict_CantBeScavenged_NoClimbingEquipment.GetTranslationFromId();
                }
                
                if (Model && Model.CheckUnderWaterReachability() == false)
                {
                    if (buffer.IsNullOrEmpty() == false)
                    {
                        buffer += "\n\n";
                    }
                    buffer += LocalizationStaticKeys.BUILDINGPANEL_Derelict_CantBeScavenged_NoDivingEquipment.GetTranslationFromId();
                }

                if (LogisticManager.GetState().CanStartNewLogisticAction == false)
                {
                    if (buffer.IsNullOrEmpty() == false)
                    {
                        buffer += "\n\n";
                    }
                    buffer += LocalizationStaticKeys.NOTIFICATIONS_ScavengeExploreApproachLimitReached.GetTranslationFromId();
                }

                // The camp checks match ApproachButtonInteractable: a scavenge-camp receiver with
                // no building instance counts as unreachable, and a full camp adds the
                // travelers-limit message.
                var closestScavengerCamp = ScavengeRequestsManager.GetClosestReceiverForLogisticPoint(Model.RequestProvider.LogisticPoint);
                if (closestScavengerCamp && closestScavengerCamp.LogisticPoint.StructureInstance.ProvideBuilding.IsScavengeCamp())
                {
                    var buildingInstance = closestScavengerCamp.LogisticPoint.StructureInstance;
                    if (buildingInstance.BuildingInstance == false)
                    {
                        if (buffer.IsNullOrEmpty() == false)
                        {
                            buffer += "\n\n";
                        }
                        buffer += LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_Scavenge_AreaNotReachable.GetTranslationFromId();
                    }
                    else
                    {
                        var scavengeReceiver = buildingInstance.BuildingInstance.GetFunctionInstanceByType<PCBuildingFunctionScavengerCamp>();
                        // The camp counts as full when its travelers count reaches the limit in
                        // the defaults data; for example, a limit of 5 with 5 travelers adds the
                        // message.
                        if (scavengeReceiver && scavengeReceiver.TravelersHolderModule.TravelersCount >= Defaults.Data.SCTravellersLimit)
                        {
                            if (buffer.IsNullOrEmpty() == false)
                            {
                                buffer += "\n\n";
                            }
                            buffer += LocalizationStaticKeys.BUILDINGSTATES_BuildingState_StockTravelersLimit.GetTranslationFromId();
                        }
                    }
                }

                return buffer;
            }
        }

        [MVVMBiding]
        public string ScavengeButtonText
        {
            get
            {
                // Shows the plain scavenge text when no resource lock can be removed or some
                // resources are already unlocked. Shows the unlock-and-scavenge text only when a
                // key is held and nothing is unlocked yet.
                if (IsDuringScavenging is false)
                {
                    if (!CanRemoveResourceLock || (UnlockedResources && UnlockedResources.ValueByResource.Any()))
                    {
                        return LocalizationStaticKeys.BUILDINGPANEL_Building_Scavenge_Button.GetTranslationFromId();
                    }
                    return LocalizationStaticKeys.BUILDINGPANEL_Building_UnlockAndScavenge_Button.GetTranslationFromId();
                }
                return LocalizationStaticKeys.BUILDINGPANEL_Derelict_ScavengingInProgress.GetTranslationFromId();
            }
        }

        [MVVMBiding]
        public string ScavengeWithTechNameButtonText
        {
            get
            {
                if (IsDuringScavenging is false)
                {
                    return LocalizationStaticKeys.BUILDINGPANEL_Building_Scavenge_Button.GetTranslationFromId();
                }
                return LocalizationStaticKeys.BUILDINGPANEL_Derelict_ScavengingInProgress.GetTranslationFromId();
            }
        }

        [MVVMBiding]
        public string ScavengeWithTechNameButtonBottomText
        {
            get
            {
                // Uses the first module that requires a tech and the first tech id on that module.
                // The tech's name fills the TechName placeholder. Without such a module, the text
                // is empty.
                var module = Model.DerelictModules.FirstOrDefault(m => m.DataInstance.Asset.Data.RequiredTech.IsNullOrEmpty() == false);
                if (module != null)
                {
                    var perk = TechTreeManager.GetPerkById(module.DataInstance.Asset.Data.RequiredTech.FirstOrDefault());
                    return LocalizationStaticKeys.BUILDINGPANEL_Building_ScavengeUseTech_Button.GetTranslationFromId(new Dictionary<string, string>
                    {
                        {"TechName", perk.GetName()}
                    });
                }

                return "";
            }
        }

        [MVVMBiding]
        public string ScavengeButtonTextKey
        {
            // Mirrors ScavengeButtonText but returns the localization keys instead of translated
            // text.
            get
            {
                if (IsDuringScavenging is false)
                {
                    if (!CanRemoveResourceLock || (UnlockedResources && UnlockedResources.ValueByResource.Any()))
                    {
                        return LocalizationStaticKeys.BUILDINGPANEL_Building_Scavenge_Button;
                    }
                    return LocalizationStaticKeys.BUILDINGPANEL_Building_UnlockAndScavenge_Button;
                }

                return LocalizationStaticKeys.BUILDINGPANEL_Derelict_ScavengingInProgress;
            }
        }

        [MVVMBiding] public bool CanShowTraits => CanBeScavenged;
        
        [MVVMBiding] public bool CanApproach => Model.CanApproachForEvent(true, true);

        [MVVMBiding]
        public bool ShowNoTribeIcon
        {
            // Checks modules in order and stops at the first one that decides: an unapproached
            // module whose deposit has no humans returns true, and an approached module returns
            // false. An unapproached module with humans, or with no deposit, passes on to the next
            // module.
            get
            {
                if (CanApproach)
                {
                    foreach (var module in Model.DerelictModules)
                    {
                        if (module.WasApproached == false 
                            && Resources && Resources.HasAnyHumans() == false)
                        {
                            return true;
                        }

                        if (module.WasApproached)
                        {
                            return false;
                        }
                    }
                }

                return false;
            }
        }

        [MVVMBiding]
        public bool ApproachButtonInteractable
        {
            // Checked in order: a failing approach check disables the button. No predicted people
            // and no humans in the deposit enables it without any camp check. With no receiver, or
            // a receiver that is not a scavenge camp, the button is enabled. A camp without a
            // building instance disables it. Otherwise the button is enabled only while the camp's
            // travelers count is below the limit.
            get
            {
                if (Model.CanApproachForEvent(false, false) is false)
                {
                    return false;
                }

                if (Model.PeopleWillBeFound() is false)
                {
                    if (HumanResourcesInDerelict.Value <= 0)
                    {
                        return true;
                    }
                }
                
                var closestScavengerCamp = ScavengeRequestsManager.GetClosestReceiverForLogisticPoint(Model.RequestProvider.LogisticPoint);
                if (!closestScavengerCamp)
                {
                    return true;
                }

                var buildingInstance = closestScavengerCamp.LogisticPoint.StructureInstance;
                if (!buildingInstance.ProvideBuilding.IsScavengeCamp())
                {
                    return true;
                }

                if (!buildingInstance.BuildingInstance)
                {
                    return false;
                }
                var scavengeReceiver = buildingInstance.BuildingInstance.GetFunctionInstanceByType<PCBuildingFunctionScavengerCamp>();
                return scavengeReceiver && scavengeReceiver.TravelersHolderModule.TravelersCount < Defaults.Data.SCTravellersLimit;
            }
        }

        [MVVMBiding] public List<PCTraitInstance> ActivatedModifyScavengeSpeedTraits => TraitsManager.GetActivatedTraitsByType(PCDataTraitsTuple.EFunctionalType.ModifyScavengeSpeed);
        
        [MVVMBiding]
        public bool PointOfInterestVisible
        {
            get
            {
                return Model.DerelictModules.Any(module => module.PointOfInterestInstance != null
                                                   && module.PointOfInterestInstance.CurrentState == PCPointOfInterestInstance.State.DeliveringCommonResources);
            }
        }

        [MVVMBiding]
        public Sprite NoNameCitizenPortraitForApproachButton
        {
            // The citizen index is used directly as a position in the portraits list from the
            // defaults.
            get
            {
                if (Model == false)
                {
                    return null;
                }
                if (Model.TryGetRepeatableEventModuleNoNameCitizenIndex(out int noNameCitizenIndex))
                {
                    return Defaults.NoNameCitizensVisualDefinition.NoNameCitizensPortraitsList.ElementAt(noNameCitizenIndex);
                }

                return null;
            }
        }
        
        [MVVMBiding]
        public PCPointOfInterestInstance PointOfInterest
        {
            // Returns the first module's point of interest that is in the
            // DeliveringCommonResources state, the same test PointOfInterestVisible uses.
            get
            {
                var module = Model.DerelictModules.FirstOrDefault(module => module.PointOfInterestInstance != null && module.PointOfInterestInstance.CurrentState == PCPointOfInterestInstance.State.DeliveringCommonResources);
                return module != null ? module.PointOfInterestInstance : null;
            }
        }

        [MVVMBiding]
        public PCResourceSet Resources
        {
            // Each link from Model down to the deposit is checked, so a partly built building
            // gives null instead of failing.
            get
            {
                if (Model == null)
                {
                    return null;
                }
                if (Model.RelatedBuildingInstance == null 
                    || Model.RelatedBuildingInstance.ProvideStructureInstance == null)
                {
                    return null;
                }
                if (Model.RelatedBuildingInstance.ProvideStructureInstance.GetResourceDepositInstance() == null)
                {
                    return null;
                }
                
                return Model.RelatedBuildingInstance.ProvideStructureInstance.GetResourceDepositInstance().ResourceDepositsCollection;
            }
        }
        
        /// <summary>
        /// Rebuilds the unlocked set in place: copy the deposit contents, subtract the resources of
        /// every locked module, and, while no scavenge runs, also subtract modules that require a
        /// tech. Then empty and human entries are dropped. Each unlocked module's potential
        /// approach resource is added with -4. Any missing link up to the deposit leaves the set
        /// untouched.
        /// </summary>
        private void SetAvailableResources(PCBuildingDerelictModulesController derelictModulesController)
        {
            if (derelictModulesController == null)
            {
                return;
            }

            if (derelictModulesController.RelatedBuildingInstance == null)
            {
                return;
            }

            if (derelictModulesController.RelatedBuildingInstance.ProvideStructureInstance == null)
            {
                return;
            }

            if (derelictModulesController.RelatedBuildingInstance.ProvideStructureInstance.GetResourceDepositInstance() == null)
            {
                return;
            }
            
            // The set is created only once and reused; after OnDisable destroys it, the next call
            // creates a new one through the factory.
            if (!_UnlockedResources)
            {
                _UnlockedResources = ResourceSetFactory.Create();
            }
            
            _UnlockedResources.ClearSet();
            
            var resources = derelictModulesController.RelatedBuildingInstance.ProvideStructureInstance.GetResourceDepositInstance().ResourceDepositsCollection;
            _UnlockedResources.AddFromAnother(resources);
            
            var lockedModules = 
                IsDuringScavenging
                ? derelictModulesController.DerelictModules.Where(module => module.IsLocked).ToList() 
                : derelictModulesController.DerelictModules.Where(m => m.IsLocked || m.DataInstance.Asset.Data.RequiredTech.IsNullOrEmpty() == false).ToList();

            foreach (var module in lockedModules)
            {
                _UnlockedResources.SubFromAnother(module.DataInstance.Resources);
            }

            _UnlockedResources.RemoveAllEmpty();
            _UnlockedResources.RemoveAllHuman();
            
            foreach (var module in derelictModulesController.DerelictModules.Where(m => m.IsLocked == false))
            {
                if (module.PotentialApproachResource != null)
                {
                    _UnlockedResources.AddResource(module.PotentialApproachResource, -4);
                }
            }

            // Removing before adding keeps one ChangeResource handler on the deposit collection,
            // even though this runs on every refresh.
            resources.EventResourceValueChanged -= ChangeResource;
            resources.EventResourceValueChanged += ChangeResource;
        }

        /// <summary>
        /// Passes each non-human deposit change to the unlocked set and prunes empty entries, so
        /// the displayed set follows the deposit without a full rebuild. Nothing happens while the
        /// set is missing.
        /// </summary>
        private void ChangeResource(PCResource res, int val)
        {
            if (_UnlockedResources && res.IsHumanTypeResource() == false)
            {
                _UnlockedResources.AddResource(res, val);
                _UnlockedResources.RemoveAllEmpty();
            }
        }

        [MVVMBiding]
        public PCResourceSet UnlockedResources => _UnlockedResources;

        [MVVMBiding]
        public List<PCBuildingDerelictModule> DerelictModules
        {
            get
            {
                // Outside a scavenge, the list holds seen modules that need no tech. During a
                // scavenge, it holds only the modules still locked.
                if (!IsDuringScavenging)
                {
                    return Model.DerelictModules.Where(m => m.IsStateConsideredSeen && m.DataInstance.Asset.Data.RequiredTech.IsNullOrEmpty()).ToList();
                }

                return Model.DerelictModules.Where(m => m.IsLocked).ToList();
            }
        }

        [MVVMBiding]
        public List<PCBuildingDerelictModule> DerelictModulesWithWarnings
        {
            get
            {
                // A module gets a warning when it is unlocked and its warning tooltip is not an
                // empty string.
                return Model.DerelictModules
                    .Where(module => !module.IsLocked && module.DataInstance.Asset.Data.WarningTooltip != "")
                    .ToList();
            }
        }

        [MVVMBiding]
        public bool DerelictModulesWithWarningsAvailable => DerelictModulesWithWarnings.Any();

        [MVVMBiding]
        public string ResourcesHeaderLabel
        {
            get
            {
                if (!IsDuringScavenging)
                {
                    return LocalizationStaticKeys.BUILDINGPANEL_Building_Resources_Header.GetTranslationFromId();
                }

                return LocalizationStaticKeys.BUILDINGPANEL_Derelict_ScavengingInProgress.GetTranslationFromId();
            }
        }

        [MVVMBiding]
        public string ResourcesHeaderLabelKey
        {
            get
            {
                if (!IsDuringScavenging)
                {
                    return LocalizationStaticKeys.BUILDINGPANEL_Building_Resources_Header;
                }

                return LocalizationStaticKeys.BUILDINGPANEL_Derelict_ScavengingInProgress;
            }
        }

        [MVVMBiding]
        public PCBuildingDerelictModulesController DerelictModulesController
        {
            get
            {
                if (!Model) return null;
                return Model;
            }
        }

        [MVVMBiding]
        public PCDepositGroup DepositGroup => Model.ScavengingGroup;

        [MVVMBiding]
        public List<KeyValuePair<PCToken, int>> TokensWithChances => Model.GetUnlockedTokensAndChances();

        [MVVMBiding]
        public bool HasAnyTokens => TokensWithChances.IsNullOrEmpty() == false;
        #endregion

        #region Locks
        /// <summary>
        /// Currently unused in this class; it is true when some locked module has a locking
        /// resource.
        /// </summary>
        private bool HasAnyResourceLock => Model.DerelictModules.Any(m => m.IsLocked && m.LockingResource != null);

        private PCResource LockingResource
        {
            get
            {
                // Only the first locked module is checked, and its required key is looked up as a
                // resource. The result is null when no module is locked or the optional resource
                // manager was not injected.
                var lockedModule = Model.DerelictModules.FirstOrDefault(m => m.IsLocked);
                if (lockedModule == null || ResourceManager == null) return null;
                return ResourceManager.Value.GetResource(lockedModule.DataInstance.Asset.Data.RequiredKey);
            }
        }

        /// <summary>
        /// True only when the first locked module's key resource exists and the player holds more
        /// than 0 of it. This is what switches the scavenge button to its unlock text.
        /// </summary>
        private bool CanRemoveResourceLock => LockingResource != null && ResourceManager != null && LockingResource.GetResourceValue() > 0;
        #endregion

        #region Object operation
        /// <summary>
        /// Undoes the subscriptions made in Set and SetAvailableResources. Ignored gather resources
        /// are cleared only when no scavenge is running, which keeps the selection of a scavenge in
        /// progress. Finally the unlocked set is destroyed so that the next Set rebuilds it.
        /// </summary>
        private void OnDisable()
        {
            LogisticManager.GetState().NonSerializedLogisticActionsCountChangedEvent -= InvokeEventModelViewChanged;
            if (Model != null)
            {
                Model.EventNonSerializedAnyModuleChangedState -= OnAnyDerelictModuleChangedState;
                Model.EventNonSerializedKeyLockChanged -= RefreshAvailableResources;
                ClusterManager.GetState().EventNonSerializedClustersStateChanged -= InvokeEventModelViewChanged;
                if (!IsDuringScavenging)
                {
                    Model.ClearIgnoredResources();
                }
                UnbindFromApproachRequestEvent();
            }
            TraitsManager.GetState().EventActiveTraitsChanged -= OnActiveTraitsChanged;
            if (Resources)
            {
                Resources.EventResourceValueChanged -= ChangeResource;
            }

            DestroyImmediate(_UnlockedResources);
            _UnlockedResources = null;
        }

        /// <summary>
        /// Called from the view when a resource toggle changes: it updates the controller's gather
        /// selection, then refreshes the scavenge-action view model so that it shows the new
        /// selection.
        /// </summary>
        public void OnResourceToggle(PCResource resource, bool toggle)
        {
            if (Model)
            {
                Model.SetResourceGather(resource, toggle);
            }
            if (ScavengeActionViewModel)
            {
                ScavengeActionViewModel.Refresh();
            }
        }

        #endregion
    }
}
