/*
 * Presents one resource paired with an integer (an amount, or a negative code that selects a
 * special label) as data-bound UI properties. Set moves event subscriptions from the previous
 * resource to the new one before it stores the pair. Every subscribed event (value, daily
 * production, trait activation or quotient, day cycle, hyperlink unlock) ends in
 * InvokeEventModelViewChanged, so bound views re-read the properties. Almost every getter is
 * computed on demand from the injected managers, so balance, consumption, storage-limit and
 * deposit figures follow current game state. OnDisable drops the subscriptions, and the next Set
 * binds them again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VM.MVVM;
using VM.Template;
using UnityEngine;
using UnityEngine.UI;
using VM;
using UnityEngine.Events;
using Zenject;
using ModestTree;
using PC.Buildings;
using PC.Citizens;
using TMPro;
using PC.Conditions;
using PC.Extensions;
using PC.Hyperlinks;
using PC.Laws;
using PC.Scenarios;
using PC.TechTree;
using PC.TerrainGrid;
using PC.Traits;

namespace PC.ViewModels
{
    /// <summary>
    /// Model.Key is the resource and Model.Value is the integer that is shown or compared against
    /// stock; the values -1, -2, -3 and -4 pick special outputs in ResourceValue.
    /// </summary>
    public class PCResourceViewModel : MVVMGenericDefaultViewModel<KeyValuePair<PCResource, int>>
    {
        /// <summary>
        /// Re-raised from the resource's own value-changed event, with the tuple converted into a
        /// key-value pair.
        /// </summary>
        public UnityEvent<KeyValuePair<PCResource, int>> EventResourceValueChanged;
        /// <summary>
        /// Raised by OnResourceToggle with the current Resource and the toggle state.
        /// </summary>
        public UnityEvent<PCResource, bool> EventResourceToggle;

        /// <summary>
        /// Injected by Zenject; the getters below read these on every call, so they must be in
        /// place before any binding is evaluated.
        /// </summary>
        [Inject] PCResourceManager ResourceManager;
        [Inject] PCCitizenManager CitizenManager;
        [Inject] PCClusterManager ClusterManager;
        [Inject] PCBuildingManager BuildingManager;
        [Inject] PCTraitsManager TraitsManager;
        [Inject] PCCitizenScheduleManager ScheduleManager;
        [Inject] PCLawManager LawManager;
        [Inject] PCDefaults Defaults;
        [Inject] PCScenarioManager ScenarioManager;

        /// <summary>
        /// When set, lets the getters treat the pair as belonging to a map structure, such as a
        /// deposit, a derelict building or a construction site.
        /// </summary>
        [SerializeField] private PCStructureInstance _RelatedStructureInstance;
        public PCStructureInstance RelatedStructureInstance
        {
            get => _RelatedStructureInstance;
            // Raises a view refresh only when a resource is already bound, so assigning the
            // structure before the first Set stays silent.
            set
            {
                _RelatedStructureInstance = value;
                if (ResourceInternal != null)
                {
                    InvokeEventModelViewChanged();
                }
            }
        }

        /// <summary>
        /// When assigned and its model is set, human resources show "???" until its first derelict
        /// module has been approached; while assigned, their icon, and their tooltip tribe when it
        /// passes the truthiness check, come from the tribe inside.
        /// </summary>
        [SerializeField] PCDerelictNewCitizensViewModel DerelicHumanResource;

        /// <summary>
        /// Enables a refresh on each schedule cycle while bound.
        /// </summary>
        [SerializeField] private bool BindToRenewableResourceRelatedEvents;
        /// <summary>
        /// Enables subscribing to quotient updates of the generate-resource traits that affect this
        /// resource, both at bind time and as traits activate.
        /// </summary>
        [SerializeField] private bool BindToAdditionalResourcesToRegisterValueChangedEvents;
        
        /// <summary>
        /// Prefers the resource captured at bind time and falls back to the model's key, returning
        /// null when neither passes the truthiness check.
        /// </summary>
        [MVVMBiding] public PCResource Resource
        {
            get
            {
                if (ResourceInternal != null)
                {
                    return ResourceInternal;
                }
                else if (Model.Key)
                {
                    return Model.Key;
                }

                return null;
            }
        }
        private int Value => Model.Value;
        /// <summary>
        /// Assigned in TryBindToResource and cleared in UnbindFromResource; it is the object
        /// holding this view model's handlers, so unbinding must read it before it is cleared.
        /// </summary>
        private PCResource ResourceInternal;
        /// <summary>
        /// Building named by the resource's hyperlink ID, kept so its unlock handler can be removed
        /// on unbind.
        /// </summary>
        private PCBuilding HyperlinkBuilding;

        /// <summary>
        /// White acts as the not-computed marker read by ResourceValueColor.
        /// </summary>
        private Color ValueColor = Color.white;

        /// <summary>
        /// Its presence alone enables the red shortfall background in NoResourcesToBuildBackground.
        /// </summary>
        [SerializeField] private PCResourceSetViewModel ResourceCollectionTooltipDescriptionViewModel;
        [SerializeField] private Color DefaultBackgroundResourceColor = new Color32(48, 48, 48, 255);
        [SerializeField] private Color RenewableBackgroundResourceColor = new Color32(42, 85, 116, 255);
        [SerializeField] public Color NoResourcesToBuildBackgroundColor = new Color32(235, 64, 52, 255);
        [SerializeField] private Color ResourceToolbarBarColor = new Color32(156, 156, 156, 255);

        /// <summary>
        /// Scales plain amounts in ResourceValue; the special negative values ignore it.
        /// </summary>
        private float Multiplier = 1f;

        [Inject] private PCUICommonVisualDefinition CommonVisualDefinition;

        public float GetMultiplier
        {
            get => Multiplier;
            set => Multiplier = value;
        }

        /// <summary>
        /// Binding must happen before base.Set, since unbinding reads Value from the old model to
        /// decide whether the Refresh handler was added.
        /// </summary>
        public override void Set(KeyValuePair<PCResource, int> resourceToValue)
        {
            TryBindToResource(resourceToValue);

            // Marks the colour as not computed, so the first read after base.Set computes it from
            // the new value.
            ValueColor = Color.white;
            
            base.Set(resourceToValue);
        }

        /// <summary>
        /// Releases handlers from the previous resource, then attaches handlers to the new key; a
        /// null or destroyed key leaves the view model unbound.
        /// </summary>
        private void TryBindToResource(KeyValuePair<PCResource, int> resourceToValue)
        {
            // Trait unregistering comes first because it finds traits through Resource, which
            // returns the old resource only until UnbindFromResource clears ResourceInternal.
            if (ResourceInternal != null)
            {
                UnregisterFromTraitQuotientEvents();

                UnbindFromResource();
            }

            ResourceInternal = resourceToValue.Key;
            if (ResourceInternal)
            {
                if (BindToAdditionalResourcesToRegisterValueChangedEvents)
                {
                    var traitsInvolvedOnResourceGenerationProcess = GetResourceGenerationAffectedTraits();
                    foreach (var trait in traitsInvolvedOnResourceGenerationProcess)
                    {
                        // Removing before adding keeps one handler per trait even when the same
                        // trait is processed twice.
                        trait.EventNonSerializedQuotientUpdated -= InvokeEventModelViewChanged;
                        trait.EventNonSerializedQuotientUpdated += InvokeEventModelViewChanged;
                    }
                }

                ResourceInternal.ValueChanged += RefreshColor;
                ResourceInternal.EventNonSerializedValueChanged += InvokeEventResourceValueChanged;

                // Trait activation can change what the resource generates; each change is filtered
                // in OnActiveTraitsChangedEvent.
                TraitsManager.GetState().EventActiveTraitsChanged += OnActiveTraitsChangedEvent;

                if (BindToRenewableResourceRelatedEvents)
                {
                    ScheduleManager.EventCycle += RefreshOnDayPassed;
                }
                ResourceInternal.EventNonSerializedDailyProductionChanged += InvokeEventModelViewChanged;
                // Only pairs carrying -3 display the live stored amount, so only they need a
                // refresh on every value change.
                if (resourceToValue.Value == -3)
                {
                    ResourceInternal.EventNonSerializedValueChanged += Refresh;
                }

                var hyperlinkBuildingId = ResourceInternal.Asset.Data.HyperlinkBuildingID;
                // Both a non-empty ID and a building found by the manager are needed before the
                // unlock event is hooked.
                if (!hyperlinkBuildingId.IsNullOrEmpty() && BuildingManager.TryGetBuilding(hyperlinkBuildingId, out var building))
                {
                    HyperlinkBuilding = building;
                    HyperlinkBuilding.EventPerkLockUnlocked += InvokeHyperlinkBuildingUnlocked;
                }
            }
        }

        /// <summary>
        /// Ignores traits that are not generate-resource traits or do not affect this resource; for
        /// the rest it refreshes the view and, when the flag is on, keeps the quotient subscription
        /// in step with activation.
        /// </summary>
        private void OnActiveTraitsChangedEvent(PCTraitInstance traitInstance, bool active)
        {
            if (traitInstance is not PCTraitInstanceGenerateResource traitGenerateResource)
            {
                return;
            }

            if(!traitGenerateResource.GetAffectedResources().Contains(Resource))
            {
                return;
            }

            InvokeEventModelViewChanged();

            if (! BindToAdditionalResourcesToRegisterValueChangedEvents)
            {
                return;
            }

            if (active)
            {
                // Same remove-then-add pairing as in TryBindToResource, so repeated activations
                // never stack handlers.
                traitInstance.EventNonSerializedQuotientUpdated -= InvokeEventModelViewChanged;
                traitInstance.EventNonSerializedQuotientUpdated += InvokeEventModelViewChanged;

            }
            else
            {
                traitInstance.EventNonSerializedQuotientUpdated -= InvokeEventModelViewChanged;
            }
        }

        /// <summary>
        /// Detaches only from traits active now; with the flag on, a trait deactivated earlier
        /// already lost its handler in OnActiveTraitsChangedEvent.
        /// </summary>
        private void UnregisterFromTraitQuotientEvents()
        {
            var traitsInvolvedOnResourceGenerationProcess = GetResourceGenerationAffectedTraits();
            foreach (var trait in traitsInvolvedOnResourceGenerationProcess)
            {
                trait.EventNonSerializedQuotientUpdated -= InvokeEventModelViewChanged;
            }
        }

        /// <summary>
        /// Mirrors the subscriptions made in TryBindToResource and leaves both references null even
        /// when nothing was bound.
        /// </summary>
        private void UnbindFromResource()
        {
            if (ResourceInternal != null)
            {
                ResourceInternal.ValueChanged -= RefreshColor;
                ResourceInternal.EventNonSerializedValueChanged -= InvokeEventResourceValueChanged;

                TraitsManager.GetState().EventActiveTraitsChanged -= OnActiveTraitsChangedEvent;

                ResourceInternal.EventNonSerializedDailyProductionChanged -= InvokeEventModelViewChanged;
                if (BindToRenewableResourceRelatedEvents)
                {
                    ScheduleManager.EventCycle -= RefreshOnDayPassed;
                }

                // Reads the current model, which during Set is still the old pair that decided
                // whether Refresh was added.
                if (Value == -3)
                {
                    ResourceInternal.EventNonSerializedValueChanged -= Refresh;
                }

                if (HasHyperlinkBuilding)
                {
                    HyperlinkBuilding.EventPerkLockUnlocked -= InvokeHyperlinkBuildingUnlocked;
                }
            }
            ResourceInternal = null;
            HyperlinkBuilding = null;
        }

        private void RefreshOnDayPassed(int cycle)
        {
            InvokeEventModelViewChanged();
        }


        /// <summary>
        /// Exposes the view model itself so nested views can bind to it.
        /// </summary>
        [MVVMBiding] public PCResourceViewModel ResourceViewModel => this;
        
        /// <summary>
        /// Puts a slash before the displayed value, e.g. "/12".
        /// </summary>
        [MVVMBiding] public string ResourceValueWithDashPrefix =>  $"/{ResourceValue}";
        
        /// <summary>
        /// Shows "0" unless the related structure holds a construction command that is currently
        /// running, in which case the normal ResourceValue text is used.
        /// </summary>
        [MVVMBiding] public string ResourceValueBasedOnConstructionStateOfRelatedInstance
        {
            get
            {
                if (!RelatedStructureInstance)
                {
                    return "0";
                }
                
                if (RelatedStructureInstance.GetStructureContent() is not PCConstructionProductionCycleCommand constructionCommand 
                    || !constructionCommand.IsConstructionRunning)
                {
                    return "0";
                }

                return ResourceValue ?? "";
            }
        }


        [MVVMBiding]
        public string ResourceValue
        {
            get
            {
                // Returns the label of the first bracket whose bound is at or above the value,
                // else the last label; with bounds {10, 50}, a value of 30 maps to the second
                // label and 80 to the last.
                string GetTransmissionLabel(int value)
                {
                    for (int i = 0; i < Defaults.Data.ResourceCountBrackets.Length; i++)
                    {
                        if (value <= Defaults.Data.ResourceCountBrackets[i])
                        {
                            return Defaults.Data.ResourceCountBracketsLabelsKeys[i].GetTranslationFromId();
                        }
                    }

                    return Defaults.Data.ResourceCountBracketsLabelsKeys[^1].GetTranslationFromId();
                }
                
                if (Resource == null)
                {
                    return "";
                }

                if (RelatedStructureInstance)
                {
                    if (RelatedStructureInstance.GetStructureContent() is PCBuildingInstance building)
                    {
                        if (building.Building.IsDerelict && !building.DerelictModulesController.IsStateReachedByAnyModule(PCBuildingDerelictModule.State.ApproachStarted))
                        {
                            if (building.DerelictModulesController.IsStateReachedByAnyModule(PCBuildingDerelictModule.State.ApproachStarted))
                            {
                                return GetTransmissionLabel(Value);
                            }
                            else
                            {
                                return "???";
                            }
                        }
                    }
                }

                if (DerelicHumanResource != null && DerelicHumanResource.IsModelSet && !DerelicHumanResource.ModulesController.DerelictModules.FirstOrDefault().WasApproached)
                {
                    if (Resource.IsHumanTypeResource() || Resource.IsHumanCategory())
                    {
                        return "???";
                    }
                }

                // A deposit tile never seen by the player shows "??" instead of its amount.
                if (RelatedStructureInstance && RelatedStructureInstance.GetResourceDepositInstance() && 
                    RelatedStructureInstance.Visibility == PCTerrainGridTileVisibilityController.Visibility.NotSeen)
                {
                    return "??";
                }

                if (Value == -1)
                {
                    return "∞";
                }
                if (Value == -2)
                {
                    return "";
                }
                if (Value == -4)
                {
                    return "?";
                }

                // For -3 the text tracks the resource's stored amount instead of the pair's
                // number.
                if (Value == -3)
                {
                    return Model.Key.GetResourceValue().ToShortenedString();
                }

                return Mathf.Round(Value * GetMultiplier).ToShortenedString();
            }
        }
        
        /// <summary>
        /// Empty unless the related deposit is replenishable; unseen deposits give "/??", otherwise
        /// "/" is followed by the second item of each capacity entry, concatenated with no
        /// separator, so one entry of 40 gives "/40".
        /// </summary>
        [MVVMBiding]
        public string ReplenishableResourceDepositCapacity
        {
            get
            {
                string result = "";
                if (RelatedStructureInstance && RelatedStructureInstance.GetResourceDepositInstance() &&
                    RelatedStructureInstance.GetResourceDepositInstance().IsReplenishable)
                {
                    if (RelatedStructureInstance.Visibility == PCTerrainGridTileVisibilityController.Visibility.NotSeen)
                    {
                        result += "/??"; 
                    }
                    else
                    {
                        result += "/";

                        return RelatedStructureInstance.GetResourceDepositInstance().ResourceDeposit.Asset.Data
                            .DepositMaximumCapacity.Aggregate(result,
                                (current, cap) => current + cap.Item2);
                    }
                }

                return result;
            }
        }
        
        /// <summary>
        /// Raw model number as text, negative codes included.
        /// </summary>
        [MVVMBiding]
        public string ResourceChangeValue
        {
            get
            {
                if (Resource == null)
                {
                    return "";
                }

                return Value.ToString();
            }
        }

        [MVVMBiding]
        public KeyValuePair<PCResource, int> ValuePair => Model;

        /// <summary>
        /// Computed lazily; if the computed colour is itself white, the computation repeats on
        /// every read.
        /// </summary>
        [MVVMBiding]
        public Color ResourceValueColor
        {
            get
            {
                if (ValueColor == Color.white)
                {
                    SetResourceValueColor();
                }
                return ValueColor;
            }
        }

        /// <summary>
        /// Only a replenishable, unlocked deposit changes the colour: a nonzero model value gives
        /// the renewable colour and zero gives the red one.
        /// </summary>
        [MVVMBiding]
        public Color RenewableBackgroundColor
        {
            get
            {
                if (!RelatedStructureInstance)
                {
                    return DefaultBackgroundResourceColor;
                }

                if (_RelatedStructureInstance && _RelatedStructureInstance.GetResourceDepositInstance() && 
                    _RelatedStructureInstance.GetResourceDepositInstance().IsReplenishable && !Resource.IsLocked())
                {
                    if (Model.Value != 0)
                    {
                        return RenewableBackgroundResourceColor;
                    }
                    else
                    {
                        return NoResourcesToBuildBackgroundColor;
                    }
                }

                return DefaultBackgroundResourceColor;
            }
        }
        
        /// <summary>
        /// Replenishable unlocked deposits never show the limit warning; every other path returns
        /// ShouldDisplayLimitReached.
        /// </summary>
        [MVVMBiding]
        public bool ShouldDisplayGlobalLimitReachedConsideredRenewableDeposit
        {
            get
            {
                if (!RelatedStructureInstance)
                {
                    return ShouldDisplayLimitReached;
                }

                if (_RelatedStructureInstance && _RelatedStructureInstance.GetResourceDepositInstance() && 
                    _RelatedStructureInstance.GetResourceDepositInstance().IsReplenishable && !Resource.IsLocked())
                {
                    return false;
                }

                if (RelatedStructureInstance.CenterTile.TryGetStructure(out var structure))
                {
                    if (structure.GetStructureContent() is PCConstructionCommand constructionCommand)
                    {
                        // Flattens every deposit instance to clear into its resources, keeps those
                        // with the model's resource ID, and asks whether any holds at least
                        // ResourceLimit.
                        if (constructionCommand.DepositsToClear
                            .SelectMany(deposit => deposit.DepositInstances,
                                (deposit, depositInstance) => (deposit, depositInstance))
                            .SelectMany(pair => pair.depositInstance.ResourceDepositsCollection.ValueByResource.Keys,
                                (pair, resource) => (pair, resource))
                            .Where(entry => entry.resource.GetId() == Model.Key.GetId())
                            .Select(entry => entry.resource)
                            .Any(resource => resource.GetResourceValue() >= ResourceLimit))
                        {
                            return ShouldDisplayLimitReached;
                        }
                    }
                }

                return ShouldDisplayLimitReached;
            }
        }
        
        /// <summary>
        /// Turns red when the model value, read as a required amount, exceeds the amount in stock,
        /// e.g. 12 needed with 8 stored.
        /// </summary>
        [MVVMBiding]
        public Color NoResourcesToBuildBackground
        {
            get
            {
                if (ResourceCollectionTooltipDescriptionViewModel && Model.Value > ResourceManager.GetResourceAmount(Model.Key.GetId()))
                {
                    return NoResourcesToBuildBackgroundColor;
                }
                return DefaultBackgroundResourceColor;
            }
        }

        /// <summary>
        /// Negative model values, the special codes included, use the negative colour.
        /// </summary>
        [MVVMBiding]
        public Color ResourceValueChangeColor => Model.Value < 0
            ? CommonVisualDefinition.NegativeColor
            : CommonVisualDefinition.NormalColor;

        /// <summary>
        /// A positive balance gives the positive colour, a negative one the negative colour, and
        /// exactly zero the normal colour.
        /// </summary>
        [MVVMBiding]
        public Color BalanceValueChangeColor
        {
            get
            {
                var balance = CalculateBalance();
                return balance switch
                {
                    not 0 =>
                        balance > 0
                            ? CommonVisualDefinition.PositiveColor
                            : CommonVisualDefinition.NegativeColor,
                    _ => CommonVisualDefinition.NormalColor
                };
            }
        }

        /// <summary>
        /// Human resources shown through a derelict view model take the icon of the tribe inside.
        /// </summary>
        [MVVMBiding]
        public Sprite ResourceIcon
        {
            get
            {
                if (DerelicHumanResource != null && (Resource.IsHumanTypeResource() || Resource.IsHumanCategory()))
                {
                    return DerelicHumanResource.TribeInDerelictIcon;
                }

                return Resource.Icon;
            }
        }

        [MVVMBiding]
        public string ResourceName => Resource ? Resource.GetName : "";
        
        [MVVMBiding]
        public string ResourceNameForTribeTooltip => TribeModelForTooltip ? TribeModelForTooltip.GetName() : (Resource ? Resource.GetName : "");

        [MVVMBiding]
        public string ResourceCategoryName => Resource.Category.Data.Name;

        [MVVMBiding]
        public string ResourceDescription => Resource.Asset.Data.Description;

        /// <summary>
        /// Null unless the resource is human and a derelict view model is assigned.
        /// </summary>
        [MVVMBiding]
        public PCCitizenTribe TribeModelForTooltip
        {
            get
            {
                if ((Resource.IsHumanTypeResource() || Resource.IsHumanCategory()) && DerelicHumanResource)
                {
                    return DerelicHumanResource.TribeInDerelict;
                }
                return null;
            }
        }

        [MVVMBiding]
        public bool RegularTooltipDescriptionActivator => !Resource.IsHumanTypeResource() || !Resource.IsHumanCategory();

        /// <summary>
        /// Gated on TribeAsResourceTooltipActivator and a non-null tribe before the tribe's
        /// ideology combination is read.
        /// </summary>
        [MVVMBiding]
        public bool IsNewWorldLiberty => TribeAsResourceTooltipActivator && TribeModelForTooltip && TribeModelForTooltip.TribeIdeologyManager.IdeologyCombination == EIdeologyCombinationType.NewWorldLiberty;

        /// <summary>
        /// Like IsNewWorldLiberty, this checks TribeModelForTooltip for null, as the activator is
        /// also true for a human resource without a derelict view model.
        /// </summary>
        [MVVMBiding]
        public bool IsNewWorldAutocracy => TribeAsResourceTooltipActivator && TribeModelForTooltip && TribeModelForTooltip.TribeIdeologyManager.IdeologyCombination == EIdeologyCombinationType.NewWorldAutocracy;

        [MVVMBiding]
        public bool IsOldWorldLiberty => TribeAsResourceTooltipActivator && TribeModelForTooltip && TribeModelForTooltip.TribeIdeologyManager.IdeologyCombination == EIdeologyCombinationType.OldWorldLiberty;

        [MVVMBiding]
        public bool IsOldWorldAutocracy => TribeAsResourceTooltipActivator && TribeModelForTooltip && TribeModelForTooltip.TribeIdeologyManager.IdeologyCombination == EIdeologyCombinationType.OldWorldAutocracy;

        [MVVMBiding]
        public bool TribeAsResourceTooltipActivator => ! RegularTooltipDescriptionActivator;

        /// <summary>
        /// Null when no tribe is available; ActivateTribeTraitsTooltipContent treats null and empty
        /// alike.
        /// </summary>
        [MVVMBiding]
        public List<PCTraitInstance> SelectedTribeTraitsList => TribeModelForTooltip ? TribeModelForTooltip.GetOwnTraits() : null;

        [MVVMBiding]
        public bool ActivateTribeTraitsTooltipContent => !SelectedTribeTraitsList.IsNullOrEmpty();

        [MVVMBiding]
        public string TraitCollectionHeader => $"" + 
                                               LocalizationStaticKeys.TRIBEWINDOWVIEW_ClanTraitsLabel.GetTranslationFromId() +
                                               ":";

        [MVVMBiding]
        public string ResourceTooltipText
        {
            get
            {
                var result = "";
                if (!Resource.IsHumanTypeResource() || !Resource.IsHumanCategory())
                {
                    result = Resource.Asset.Data.TooltipKey.GetTranslationFromId();
                }
                
                return result;
            }
        }
        
        [MVVMBiding]
        public bool ShowInResourceSummaryView => Resource.Asset.ShowInResourceSummaryView;

        /// <summary>
        /// Builds one localized line per replenish rate of this resource with a positive interval,
        /// filling ResourceIcon, Value and Days, and joins the lines with newlines.
        /// </summary>
        [MVVMBiding]
        public string RenewableResourceTooltipDescription
        {
            get
            {
                if (!RelatedStructureInstance || !RelatedStructureInstance.GetResourceDepositInstance() ||
                    !RelatedStructureInstance.GetResourceDepositInstance().IsReplenishable)
                {
                    return "";
                }

                var result = "";
                var replenishController = RelatedStructureInstance.GetResourceDepositInstance().ReplenishController;
                foreach (var depositReplenishment in replenishController.ReplenishRates.Values)
                {
                    if (depositReplenishment.Item1 != Resource.GetId() || depositReplenishment.Item3 <= 0)
                    {
                        continue;
                    }
                    var dict = new Dictionary<string, string>();

                    string iconimg = Model.Key.Asset.TextIcon;
                    string value = "" + depositReplenishment.Item2;
                    dict.Add("ResourceIcon", iconimg);
                    dict.Add("Value", value);

                    // A pending replenish event supplies the ticks left; otherwise the full
                    // interval from the rate is used.
                    int ticksLeft = 0;
                    if (replenishController.ReplenishEvents.TryGetValue(Model.Key, out var replenishEvent))
                    {
                        ticksLeft = replenishEvent.TimeLeft;
                    }
                    else
                    {
                        ticksLeft = depositReplenishment.Item3;
                    }

                    // Integer division plus one: 250 ticks at 100 ticks per cycle gives 3 days,
                    // 200 ticks also gives 3, and 0 ticks gives 1.
                    var days = ticksLeft / Defaults.Data.BaseTicksPerCycle + 1;
                    dict.Add("Days", "" + days);
                    if (!result.IsNullOrEmpty())
                    {
                        result += "\n";
                    }
                    result += LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_RenowableResource_Descritpion.GetTranslationFromId(dict);
                }

                return result;

            }
        }
        
        /// <summary>
        /// The medicament line prints the raw consumption value and the plain consumption line
        /// formats it to one decimal; law suppression and unknown methods give an empty string,
        /// which HasDailyUsageString reads.
        /// </summary>
        [MVVMBiding]
        public string DailyUsageString
        {
            get
            {
                switch (Resource.Asset.Data.PredictionMethod)
                {
                    case PCDataGameResourcesTuple.EPredictionMethod.SelfConsumptionOfPoison:
                        return $"{LocalizationStaticKeys.RESOURCES_Production_MedicamentConsumption.GetTranslationFromId()}: {ConsumptionPerDayValue}";
                    case PCDataGameResourcesTuple.EPredictionMethod.None:
                    case PCDataGameResourcesTuple.EPredictionMethod.SelfConsumptionOfReproducingResource:
                        return $"{LocalizationStaticKeys.RESOURCES_Production_Consumption.GetTranslationFromId()}: {ConsumptionPerDayValue.ToString("0.0")}";
                    case PCDataGameResourcesTuple.EPredictionMethod.LawSuppression:
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Joins active generate-resource traits whose affected resources include this one with
        /// need-chance traits that list its ID; a null or empty query result is returned unchanged.
        /// </summary>
        [MVVMBiding]
        public List<PCTraitInstance> ResourceGenerationAffectedTraits
        {
            get
            {
                var activeTraits = TraitsManager.GetActivatedTraitsByTypes(new List<PCDataTraitsTuple.EFunctionalType>
                {
                    PCDataTraitsTuple.EFunctionalType.GenerateResource,
                    PCDataTraitsTuple.EFunctionalType.ModifyNeedResourceChance
                });
                if (activeTraits.IsNullOrEmpty())
                {
                    return activeTraits;
                }
                
                var traitsGeneratingResource = new List<PCTraitInstance>();
                traitsGeneratingResource.AddRange(activeTraits.OfType<PCTraitInstanceGenerateResource>()
                    .Where(t => t.GetAffectedResources().Contains(Resource)).ToList().OfType<PCTraitInstance>());
                traitsGeneratingResource.AddRange(activeTraits.OfType<PCTraitInstanceModifyNeedResourceChance>()
                    .Where(t => t.GetAffectedResourcesIds().Contains(Resource.GetId())).ToList().OfType<PCTraitInstance>());
                return traitsGeneratingResource;
            }
        }
        
        /// <summary>
        /// Evaluates the trait query twice per read.
        /// </summary>
        [MVVMBiding]
        public bool AnyResourceGenerationAffectedTraits => 
            ResourceGenerationAffectedTraits is not null && ResourceGenerationAffectedTraits.Any();

        private float ConsumptionPerDayValue => CalculateConsumptionPerDayValue(Resource);

        [MVVMBiding]
        public string TransmissionCostInBatteries => !Resource ? "0" : Resource.Asset.Data.RadioBroadcastingCost.ToString();

        /// <summary>
        /// Chooses the daily consumption estimate from the resource's prediction method; law
        /// suppression and any other method give 0.
        /// </summary>
        private float CalculateConsumptionPerDayValue(PCResource resource)
        {
            switch (resource.Asset.Data.PredictionMethod)
            {
                case PCDataGameResourcesTuple.EPredictionMethod.SelfConsumptionOfPoison:
                    // With no health-care slots anywhere, the estimate is simply the number of
                    // poisoned citizens.
                    var poisonedCitizens = CitizenManager.GetState().Citizens.Where(citizen => citizen.IsPoisoned)
                        .ToList();
                    var totalSlots = ClusterManager.GetClusters().Sum(c => c.ClusterBuildingManager.GetHealthCareSlotsCount());
                    if (totalSlots == 0)
                    {
                        return poisonedCitizens.Count;
                    }
                    
                    // Sick citizens are added and duplicates removed before the cap by slots: 3
                    // poisoned plus 2 sick, one of them also poisoned, makes 4, capped to 3 with 3
                    // slots.
                    poisonedCitizens.AddRange(CitizenManager.GetState().Citizens.Where(citizen => citizen.CitizenDiseaseManager.IsSick()));

                    var consumptionValue =
                        Mathf.Min(
                            poisonedCitizens.IsNullOrEmpty()
                                ? 0
                                : poisonedCitizens.Distinct().Count(),
                            totalSlots);

                    return consumptionValue;
                case PCDataGameResourcesTuple.EPredictionMethod.SelfConsumptionOfReproducingResource:
                    var medicine = 0;
                    // Counts residents and travellers of each cluster that has a building whose
                    // active function fulfils the resource's prediction activity, then multiplies
                    // by the predicted usage; 10 residents and 2 travellers at 0.5 give 6.
                    foreach (var cluster in ClusterManager.GetState().Clusters)
                    {
                        if (cluster.ClusterBuildingManager.BuildingInstances.Any(b =>
                                b.ActiveFunction.Function.NeedFulfillment.Any(f =>
                                    f.Item1 == resource.Asset.Data.PredictionActivity)))
                        {
                            medicine += cluster.ClusterCitizenManager.Citizens.Count + cluster.ClusterCitizenManager.GetTravelersCount();
                        }
                    }
                    
                    return resource.PredictedUsage * medicine;
                case PCDataGameResourcesTuple.EPredictionMethod.None:
                    // The divider is 2 only for resources whose ID contains "Food" when the
                    // supplies difficulty exceeds 2; otherwise it is 1.
                    var criticalityDivider =
                        ScenarioManager.GetState().DifficultyLevel.DifficultyLevelForCategory(DifficultyLevel.CategoryType.Supplies) > 2 ? 2 : 1;
                    criticalityDivider = resource.Asset.Data.ID.Contains("Food") ? criticalityDivider : 1;
                    float total = 0;
                    foreach (var tribe in CitizenManager.GetState().CachedActiveTribes)
                    {
                        // Each tribe adds count times divider plus count times its cached trait
                        // value; 8 citizens, divider 2 and a cached 0.25 add 16 + 2 = 18.
                        var count = tribe.Citizens.Count;
                        var traitModification = count * tribe.TribeTraitsManager.GetCacheValueByResource(resource.GetId());
                        total += count * criticalityDivider + traitModification;
                    }
                    
                    return total;
                case PCDataGameResourcesTuple.EPredictionMethod.LawSuppression:
                    return 0;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Unknown methods fall through to a fixed "0.0 / day".
        /// </summary>
        [MVVMBiding]
        public string ConsumptionPerDayValueString
        {
            get
            {
                switch (Resource.Asset.Data.PredictionMethod)
                {
                    case PCDataGameResourcesTuple.EPredictionMethod.None:
                    case PCDataGameResourcesTuple.EPredictionMethod.SelfConsumptionOfReproducingResource:
                        return ConsumptionPerDayValue.ToString("0.0") + " / day";
                    case PCDataGameResourcesTuple.EPredictionMethod.SelfConsumptionOfPoison:    
                        return ConsumptionPerDayValue.ToString("0");
                    default:
                        return ("0.0") + " / day";
                }
            }
        }
        
        private float CalculateBalance()
        {
            return CalculateBalance(Resource, out var _);
        }
        
        /// <summary>
        /// Sums this resource's cost over every law that is established and not suspended.
        /// </summary>
        private int LawConsumption()
        {
            var result = 0;
            foreach (var lawById in LawManager.GetState().LawsById)
            {
                var law = lawById.Value;
                if (law.Established && !law.IsSuspended && law.ResourcesNeeded.ValueByResource.TryGetValue(Resource, out var amount))
                {
                    result += amount;
                }
            }
            return result;
        }

        /// <summary>
        /// Production is building output plus trait generation; consumption comes from the resource
        /// itself or, for a complementary resource, from its partner's shortfall; law costs and
        /// building demand are then subtracted.
        /// </summary>
        private float CalculateBalance(PCResource resource, out float missingConsumption)
        {
            float production = CalculateProductionPerDayValue(resource) + GeneratedValue;
            float consumption = 0;

            // The recursive call's return value is discarded; only its shortfall is used as this
            // resource's consumption.
            if (resource.IsComplementaryResource(out var complementaryResource))
            {
                CalculateBalance(complementaryResource, out var complementaryMissing);
                consumption = missingConsumption = complementaryMissing;
            }
            else
            {
                consumption =
                    missingConsumption = CalculateConsumptionPerDayValue(resource);
            }

            // Consumption is capped by what is available: stock 5, production 3 and consumption 12
            // give consumption 8.
            if (resource.HasNeedComplementaryResource())
            {
                var result = resource.GetResourceValue() + production;
                if (resource.GetResourceValue() + production < consumption)
                {
                    consumption = Mathf.Max(0, result);
                }
            }


            // Leaves the part of consumption that could not be covered, 4 in the example above,
            // for a caller resolving a complementary resource.
            missingConsumption -= consumption;

            var lawConsumption = LawConsumption();
            var buildingDemand = BuildingManager.GetDailyProductionDemandForResource(resource.Asset.Data.ID);

            return production - consumption - lawConsumption - buildingDemand;
        }

        /// <summary>
        /// Sums, over active generate-resource traits affecting this resource whose conditions
        /// hold, the generated amount times the trait's ratio, each rounded up; 3 at ratio 0.5
        /// gives 1.5, counted as 2.
        /// </summary>
        public int GeneratedValue
        {
            get
            {
                var generatedValue = 0;
                foreach (var trait in GetResourceGenerationAffectedTraits())
                {
                    if (trait.ConditionsFulfilled)
                    {
                        generatedValue += Mathf.CeilToInt(trait.ResourcesToGenerate[Resource] * trait.GetResourceRatio());
                    }
                }
                return generatedValue;
            }
        }

        /// <summary>
        /// Unlike ResourceGenerationAffectedTraits, this covers only generate-resource traits; the
        /// quotient subscriptions and GeneratedValue use it.
        /// </summary>
        private List<PCTraitInstanceGenerateResource> GetResourceGenerationAffectedTraits()
        {
            return TraitsManager.GetActivatedTraitsByType(PCDataTraitsTuple.EFunctionalType.GenerateResource)
                .Cast<PCTraitInstanceGenerateResource>()
                .Where(t => t.GetAffectedResources().Contains(Resource)).ToList();
        }

        /// <summary>
        /// The ±0.01 band stops rounding noise around zero from flagging a trend.
        /// </summary>
        [MVVMBiding]
        public bool IsResourceIncreasing => CalculateBalance() > 0.01;
        
        [MVVMBiding]
        public bool IsResourceDecreasing => CalculateBalance() < -0.01;

        [MVVMBiding]
        public string BalancePerDayValueString => CalculateBalance().ToString("0.0") + " / " 
                                                + LocalizationStaticKeys.TIMEMANAGEMENT_DaySingular.GetTranslationFromId();

        [MVVMBiding]
        public string TotalValueString      => Model.Key.GetResourceValueWithoutReserved().ToString("0.0");
        
        /// <summary>
        /// Wraps the text in a red rich-text colour tag once stock reaches the limit.
        /// </summary>
        [MVVMBiding]
        public string ResourceStorageValueString => 
            IsResourceLimitReached ? 
                $"<color=#FF2800>{ResourceValue} / {ResourceLimit.ToShortenedString()}</color>" :
                $"{ResourceValue} / {ResourceLimit.ToShortenedString()}";

        [MVVMBiding]
        public string ReservedForUseValueString => Model.Key.GetReservedValue().ToString("0.0");

        [MVVMBiding]
        public string ConsumptionPerDayLabel =>
            Resource.Asset.Data.PredictionMethod == PCDataGameResourcesTuple.EPredictionMethod.SelfConsumptionOfPoison
                ? LocalizationStaticKeys.RESOURCES_Production_MedicamentConsumption.GetTranslationFromId()
                : LocalizationStaticKeys.RESOURCES_Production_Consumption.GetTranslationFromId();

        [MVVMBiding]
        public string BalancePerDayLabel => LocalizationStaticKeys.RESOURCES_Production_Balance.GetTranslationFromId();
        
        [MVVMBiding]
        public string TotalStoredLabel => LocalizationStaticKeys.RESOURCES_Production_TotalStored.GetTranslationFromId();
        
        [MVVMBiding]
        public string ReservedForUseLabel => LocalizationStaticKeys.RESOURCES_Production_Reserved.GetTranslationFromId();
        
        private float ProductionPerDayValue => CalculateProductionPerDayValue(Resource);

        /// <summary>
        /// Resources that no building produces give 0 without asking for the daily figure.
        /// </summary>
        private float CalculateProductionPerDayValue(PCResource resource)
        {
            if (!BuildingManager.IsResourceProduced(resource))
            {
                return 0;
            }
            return BuildingManager.GetDailyResourceProduction(resource.GetId());
        }

        /// <summary>
        /// One dictionary serves both translations, so the demand line also receives
        /// ProductionValue; a line appears only for a positive value, and the two are joined with a
        /// newline.
        /// </summary>
        public string ProductionInfoString
        {
            get
            {
                string result = "";
                var dict = new Dictionary<string, string>();
                
                if (BuildingManager.IsResourceProduced(Resource))
                {
                    if (ProductionPerDayValue > 0)
                    {
                        dict.Add("ProductionValue", ProductionPerDayValue.ToString("F1"));
                        result += LocalizationStaticKeys.RESOURCES_Production_DailyProduction.GetTranslationFromId(dict);
                    }
                }
                
                if (BuildingManager.IsDemandingResource(Resource))
                {
                    var demanded = BuildingManager.GetDailyProductionDemandForResource(Resource.GetId());
                    if (demanded > 0)
                    {
                        if (result != "")
                        {
                            result += "\n";
                        }

                        dict.Add("DemandValue", demanded.ToString("F1"));
                        result += LocalizationStaticKeys.RESOURCES_Production_DailyDemand.GetTranslationFromId(dict);
                    }
                }

                return result;
            }
        }
        
        [MVVMBiding]
        public bool AnyConsumptionStringActive  => !DailyUsageString.IsEmpty() || !ProductionInfoString.IsEmpty();

        [MVVMBiding]
        public bool HasDailyUsageString         => !DailyUsageString.IsEmpty();

        [MVVMBiding]
        public bool HasProductionInfoString     => !ProductionInfoString.IsEmpty();
        
        /// <summary>
        /// Uses the building's truthiness, so a missing or destroyed building counts as absent.
        /// </summary>
        [MVVMBiding]
        public bool HasHyperlinkBuilding => HyperlinkBuilding;

        [MVVMBiding]
        public KeyValuePair<PCHyperlinkAsset, string> HyperlinkData => HasHyperlinkBuilding ? HyperlinkBuilding.GetHyperlinkData() : default;

        /// <summary>
        /// Pairs the building's hyperlink asset with its argument followed by the resource ID.
        /// </summary>
        [MVVMBiding]
        public KeyValuePair<PCHyperlinkAsset, string[]> HyperlinkDataWithResource => HasHyperlinkBuilding
            ? new KeyValuePair<PCHyperlinkAsset, string[]>(HyperlinkBuilding.GetHyperlinkData().Key,
                new [] {HyperlinkBuilding.GetHyperlinkData().Value, ResourceInternal.GetId()}) : default;
        
        [MVVMBiding]
        public int ResourceLimit => Resource.ResourceLimit;

        [MVVMBiding]
        public Color ResourceStorageLimitReachedBackgroundColor
        {
            get
            {
                if (!ShouldDisplayLimitReached)
                {
                    return DefaultBackgroundResourceColor;
                }
                return NoResourcesToBuildBackgroundColor;
            }
        }
        
        /// <summary>
        /// Human resources never show the storage-limit warning.
        /// </summary>
        [MVVMBiding]
        public bool ShouldDisplayLimitReached =>
            IsResourceLimitReached && (!Resource.IsHumanCategory() && !Resource.IsHumanTypeResource());

        [MVVMBiding]
        public bool IsResourceLimitReached => ResourceManager.GetResourceAmount(Resource.GetId()) >= ResourceLimit;

        /// <summary>
        /// Stock divided by limit, clamped to the range 0 to 1; 30 stored with a limit of 120 gives
        /// 0.25.
        /// </summary>
        [MVVMBiding]
        public float SetToolbarResourceFillBar
        {
            get
            {
                return Mathf.Clamp01((float)ResourceManager.GetResourceAmount(Resource.GetId()) / ResourceLimit);
            }
        }
        
        /// <summary>
        /// Turns red once the bar is full.
        /// </summary>
        [MVVMBiding]
        public Color ResourceToolbarFillColor
        {
            get
            {
                if (SetToolbarResourceFillBar >= 1)
                {
                    return NoResourcesToBuildBackgroundColor;
                }

                return ResourceToolbarBarColor;
            }
        }

        [MVVMBiding]
        public string ReservedAmountString => Model.Key.GetReservedValue().ToString();

        /// <summary>
        /// Recomputes the value colour whenever the bound resource's value changes, so the cached
        /// colour stays current.
        /// </summary>
        private void RefreshColor(PCResource resource)
        {
            SetResourceValueColor();
        }

        /// <summary>
        /// Negative colour when the model value exceeds the amount in stock; does nothing without a
        /// resource.
        /// </summary>
        private void SetResourceValueColor()
        {
            if (!Resource)
            {
                return;
            }
            ValueColor = Value > ResourceManager.GetResourceAmount(Resource.GetId())
                ? CommonVisualDefinition.NegativeColor
                : CommonVisualDefinition.NormalColor;
        }

        private void InvokeEventResourceValueChanged((PCResource, int) resourceValueTuple)
        {
            var (key, value) = resourceValueTuple;
            EventResourceValueChanged?.Invoke(new KeyValuePair<PCResource, int>(key, value));
        }

        /// <summary>
        /// Subscribed only for -3 pairs, whose text follows the stored amount.
        /// </summary>
        private void Refresh((PCResource, int) resourceValueTuple)
        {
            InvokeEventModelViewChanged();
        }

        private void InvokeHyperlinkBuildingUnlocked(IPerkLock perkLock)
        {
            InvokeEventModelViewChanged();
        }
        
        /// <summary>
        /// The trait query needs the traits manager and its state, which may already be gone during
        /// teardown; UnbindFromResource is called in either case.
        /// </summary>
        private void OnDisable()
        {
            if (TraitsManager && TraitsManager.GetState())
            {
                UnregisterFromTraitQuotientEvents();
            }
            UnbindFromResource();
        }

        /// <summary>
        /// Forwards a UI toggle to listeners together with the current resource.
        /// </summary>
        public void OnResourceToggle(bool toggle)
        {
            EventResourceToggle?.Invoke(Resource, toggle);
        }
    }
}
