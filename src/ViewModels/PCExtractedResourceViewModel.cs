/*
 * Drives one resource entry in an extraction or production listing. It shows the resource's amount
 * from a bound resource set, picks background colors for renewable, empty or storage-capped
 * states, builds a replenishment tooltip and tracks an extraction checkbox. Change events from the
 * resource set (filtered to this resource) and from the resource itself funnel into Refresh, which
 * makes bindings re-read. Set binds the current resource set and subscribes to the resource.
 * OnDisable undoes both and resets the checkbox and deposit group. The checkbox state arrives
 * through OnResourceToggled, which passes it on and marks the entry ignored when off.
 */
using System.Collections.Generic;
using System.Linq;
using PC.Buildings;
using PC.Conditions;
using PC.Extensions;
using PC.Gameplay.Modding;
using VM.MVVM;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;
using I2.Loc;

namespace PC.ViewModels
{
    public class PCExtractedResourceViewModel : MVVMGenericDefaultViewModel<KeyValuePair<PCResource, int>>
    {
        /// <summary>
        /// Optional; when assigned, DepositGroup pushes its state here, and OnDisable resets it to
        /// on without firing its callback.
        /// </summary>
        [SerializeField]
        private Toggle Toggle;

        /// <summary>
        /// Which of these two is assigned decides how RenewableResourceColor is computed; with
        /// neither, only empty versus non-empty storage matters.
        /// </summary>
        [SerializeField]
        private PCProductionChainViewModel ProductionChainViewModel;

        [SerializeField]
        private PCResourcesToExtractViewModel ResourcesExtractionViewModel;

        [Inject]
        private PCResourceManager ResourceManager;
        
        [Inject]
        private PCDefaults Defaults;

        private PCResourceSet _ResourceSet;

        private PCDepositGroup _DepositGroup;

        /// <summary>
        /// Becomes true after the checkbox is switched off and is cleared by Set and OnDisable;
        /// while true, it makes IsResourceNotExtracted true regardless of the deposit state.
        /// </summary>
        private bool IsIgnored;

        /// <summary>
        /// Raised with this entry's resource and the new checkbox state before IsIgnored is
        /// updated.
        /// </summary>
        public UnityEvent<PCResource, bool> EventResourceExtractionToggled;

        [MVVMBiding]
        public PCResourceSet ResourceSet
        {
            get => _ResourceSet;
            set
            {
                // Detaches from the outgoing set first so it stops refreshing this entry; the new
                // set is then bound and the bindings refreshed.
                if (_ResourceSet)
                {
                    _ResourceSet.EventResourceValueChanged -= OnResourceValueChanged;
                }

                _ResourceSet = value;

                BindToResourceSet();
                Refresh();
            }
        }
        
        [MVVMBiding]
        public PCResource Resource
        {
            get
            {
                if (!Model.Key)
                    return null;
                return Model.Key;
            }
        }

        [MVVMBiding]
        public string ResourceValue
        {
            get
            {
                // Returns an empty string when there is no resource, no set, or no entry for this
                // resource in the set.
                if (
                    Resource &&
                    ResourceSet != null &&
                    ResourceSet &&
                    ResourceSet.ValueByResource.TryGetValue(Resource, out var value)
                )
                {
                    // A stored value of -4 is displayed as a question mark, and every other value
                    // as its number, e.g. 12 becomes "12".
                    switch (value)
                    {
                        case -4:
                            return "?";
                        default:
                            return $"{value}";
                    }
                }
                else
                {
                    return "";
                }
            }
        }
        
        [MVVMBiding]
        public PCDepositGroup DepositGroup
        {
            get => _DepositGroup;
            set
            {
                _DepositGroup = value;

                // With no group, or no group entry for this resource, the entry counts as
                // extracted; otherwise it mirrors the entry's Active flag.
                if (DepositGroup != null)
                {
                    var resource = DepositGroup.Resources.FirstOrDefault(r => r.Resource == this.Resource);
                    
                    if (resource != null)
                    {
                        IsResourceExtracted = resource.Active;
                    }
                    else
                    {
                        IsResourceExtracted = true;
                    }
                }
                else
                {
                    IsResourceExtracted = true;
                }
                
                if (Toggle)
                {
                    // Setting isOn this way can fire the toggle's own change callback, unlike the
                    // SetIsOnWithoutNotify call used in OnDisable.
                    Toggle.isOn = IsResourceExtracted;
                }
                
                this.InvokeEventModelViewChanged();
            }
        }

        /// <summary>
        /// Inspector-editable defaults shared by the background color properties below.
        /// </summary>
        [SerializeField]
        private Color DefaultBackgroundResourceColor = new Color32(48, 48, 48, 255);
        [SerializeField]
        private Color RenewableBackgroundResourceColor = new Color32(42, 85, 116, 255);
        [SerializeField]
        public Color NoResourcesBackgroundColor = new Color32(235, 64, 52, 255);

        [MVVMBiding]
        public Sprite ResourceIcon
        {
            get
            {
                if (!Resource)
                    return null;
                return Resource.Icon;
            }
        }
        
        [MVVMBiding]
        public string ResourceName
        {
            get
            {
                if (!Resource)
                    return "";
                return Resource.GetName;
            }
        }
        
        [MVVMBiding]
        public string ResourceCategoryName => Resource.Category.Data.Name;

        [MVVMBiding]
        public string ResourceDescription => Resource.Asset.Data.Description;
        
        [MVVMBiding]
        public string ResourceTooltipText => Resource.Asset.Data.TooltipKey.GetTranslationFromId();
        
        [MVVMBiding]
        public Color RenewableResourceColor
        {
            get
            {
                // Only evaluated with a resource and a non-empty set; otherwise the default color
                // applies. A resource absent from the set reads as 0.
                if (Resource && ResourceSet != null && ResourceSet.ValueByResource.Any())
                {
                    ResourceSet.ValueByResource.TryGetValue(Resource, out var amountInStorage);
                    // When a chain or extraction view is linked, a renewable resource in a
                    // Hydroponics or SensingLab building gets the renewable color if stocked, or
                    // the empty color if at 0; every other case falls back to the default.
                    if (ProductionChainViewModel != null || ResourcesExtractionViewModel != null)
                    {
                        // The production-chain path is tried first and also needs a
                        // ResourceProduction; if it returns no color, the extraction path is
                        // checked next.
                        if (ProductionChainViewModel && ProductionChainViewModel != null)
                        {
                            if (ProductionChainViewModel.ResourceProduction &&
                                Resource.Asset.Data.ProductionRangeRenewable)
                            {
                                if (ProductionChainViewModel.ResourceProduction.BuildingInstance.Building.GetFunction().Type is
                                    PCDataBuildingsModesTuple.EFunctionType.Hydroponics or
                                    PCDataBuildingsModesTuple.EFunctionType.SensingLab)
                                {
                                    if (amountInStorage != 0)
                                    {
                                        return RenewableBackgroundResourceColor;
                                    }
                                    else
                                    {
                                        return NoResourcesBackgroundColor;
                                    }
                                }
                            }
                        }

                        if (ResourcesExtractionViewModel && ResourcesExtractionViewModel != null)
                        {
                            if (ResourcesExtractionViewModel.Building.GetFunction().Type is
                                PCDataBuildingsModesTuple.EFunctionType.Hydroponics or
                                PCDataBuildingsModesTuple.EFunctionType.SensingLab)
                            {
                                if (Resource.Asset.Data.ProductionRangeRenewable)
                                {
                                    if (amountInStorage != 0)
                                    {
                                        return RenewableBackgroundResourceColor;
                                    }
                                    else
                                    {
                                        return NoResourcesBackgroundColor;
                                    }
                                }
                            }
                        }

                        return DefaultBackgroundResourceColor;
                    }

                    // Without linked views, an amount of 0 gives NoResourcesBackgroundColor, while
                    // an amount of 7 gives the default color.
                    if (amountInStorage != 0)
                    {
                        return DefaultBackgroundResourceColor;
                    }
                    else
                    {
                        return NoResourcesBackgroundColor;
                    }
                }
                
                return DefaultBackgroundResourceColor;
            }
        }
        
        [MVVMBiding]
        public string RenewableResourceTooltipDescription
        {
            get
            {
                // Only non-empty for a renewable resource with a linked production chain that has
                // a ResourceProduction.
                if (!ProductionChainViewModel || ProductionChainViewModel.ResourceProduction == null || !Resource.Asset.Data.ProductionRangeRenewable)
                {
                    return "";
                }

                var tooltip = "";

                var localizationSubstitutions = new Dictionary<string, string>();
                if (ProductionChainViewModel != null && Resource.Asset.Data.ProductionRangeRenewable)
                {
                    var depositsInRange = ProductionChainViewModel.ResourceProduction.GetResourceProductionModule()
                        .DepositsInRange;
                    
                    var turnsList = new List<int>();
                    
                    // Fills the named substitutions ResourceIcon, Days and Value that are passed
                    // to the localized text.
                    localizationSubstitutions.Add("ResourceIcon", Model.Key.Asset.TextIcon);
                    
                    // Walks every replenish-rate entry of every deposit in range, flattening each
                    // deposit's rate collection into one sequence.
                    foreach (var depositReplenishTuple in depositsInRange
                                 .Select(dep => dep.Key.GetResourceDepositInstance().ReplenishController.ReplenishRates.Values)
                                 .SelectMany(depositReplenishTuple => depositReplenishTuple))
                    {
                        // Days comes only from the first entry: its Item3 divided by the base
                        // ticks per cycle.
                        if (!localizationSubstitutions.ContainsKey("Days"))
                        {
                            var daysString = (depositReplenishTuple.Item3 / Defaults.Data.BaseTicksPerCycle).ToString();
                            localizationSubstitutions.Add("Days", daysString);
                        }

                        var turnsOfResourceAdded = depositReplenishTuple.Item2;
                        turnsList.Add(turnsOfResourceAdded);
                    }

                    // Value is the sum of Item2 across all entries, e.g. entries of 2 and 3 give
                    // 5; with no deposits, Value is 0 and Days is absent.
                    var value = turnsList.Sum();
                    
                    localizationSubstitutions.Add("Value", value.ToString());
                }

                if (!tooltip.IsNullOrEmpty())
                {
                    tooltip += "\n";
                }

                tooltip += LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_RenowableResource_Descritpion.GetTranslationFromId(localizationSubstitutions);
                
                return tooltip;
            }
        }
        
        [MVVMBiding]
        public Color ResourceStorageLimitReachedBackgroundColor
        {
            get
            {
                // Compares the resource manager's current amount for this resource, not the set's
                // value, with the resource's limit.
                if (Resource && ResourceManager.GetResourceAmount(Resource.GetId()) >= Resource.ResourceLimit)
                {
                    return NoResourcesBackgroundColor;
                }

                return DefaultBackgroundResourceColor;
            }
        }

        [MVVMBiding]
        public bool IsResourceStorageLimitReached
        {
            get
            {
                if (Resource && ResourceSet)
                {
                    // True when any resource in the set, not only this one, is at or above its
                    // limit.
                    return ResourceSet
                        .ValueByResource
                        .Keys
                        .Any(res => ResourceManager.GetResourceAmount(res.GetId()) >= res.ResourceLimit);
                }

                return false;
            }
        }

        [MVVMBiding]
        public bool ShouldDisplayLimitReached => IsResourceLimitReached && (!Resource.IsHumanCategory() && !Resource.IsHumanTypeResource());

        [MVVMBiding]
        public bool IsResourceLimitReached
        {
            get
            {
                if (Resource)
                {
                    return ResourceManager.GetResourceAmount(Resource.GetId()) >= Resource.ResourceLimit;
                }
                
                return false;
            }
        }

        [MVVMBiding]
        public bool ShowInResourceSummaryView => Resource.Asset.ShowInResourceSummaryView;

        /// <summary>
        /// Starts true; DepositGroup and OnResourceToggled overwrite it from the group entry's
        /// Active flag.
        /// </summary>
        private bool _IsResourceExtracted = true;
        
        [MVVMBiding]
        public bool IsResourceExtracted
        {
            get => _IsResourceExtracted;
            // Plain setter without notification; callers raise the view change themselves.
            set => _IsResourceExtracted = value;
        }

        [MVVMBiding]
        public bool IsResourceNotExtracted => !IsResourceExtracted || IsIgnored;

        [MVVMBiding]
        public PCBuildingDerelictModulesController DerelictModulesController { get; set; }

        [MVVMBiding]
        public Color CheckBackgroundColorNotPressed
        {
            get
            {
                if (IsResourceExtracted && !IsIgnored)
                {
                    return new Color(0.6941177f, 0.2705882f, 0.1294118f, 1f);
                }
                else
                {
                    return new Color(0.6941177f, 0.2705882f, 0.1294118f, 1f);
                }
            }
        }
        
        [MVVMBiding]
        public Color CheckBackgroundColorPressed
        {
            get
            {
                if (IsResourceExtracted && !IsIgnored)
                {
                    // Green only while the resource is extracted and not ignored; otherwise it
                    // uses the same color as the unpressed state.
                    return new Color(0.2f, 0.8f, 0f, 1f);
                }
                else
                {
                    return new Color(0.6941177f, 0.2705882f, 0.1294118f, 1f);
                }
            }
        }
        
        [MVVMBiding]
        public string ExtractedResourceAmountInCycleString
        {
            get
            {
                if (ProductionChainViewModel == null || ProductionChainViewModel.ResourceProduction == null)
                    return "";
                
                // Prefixed with a minus sign, e.g. a potential product amount of 3 shows as "-3";
                // empty without a production chain or its ResourceProduction.
                return $"-{ProductionChainViewModel.ResourceProduction.GetResourceProductionModule().GetPotentialProductsAmount(Resource.GetId())}";
            }
        }

        public override void Set(KeyValuePair<PCResource, int> resource)
        {
            // Binds whatever ResourceSet is already assigned and clears the ignored flag before
            // the new model is stored.
            BindToResourceSet();
            IsIgnored = false;
            
            base.Set(resource);

            // Changes raised by the resource itself also refresh the entry; OnDisable removes this
            // handler.
            resource.Key.EventNonSerializedValueChanged += OnInternalResourceValueChanged;
        }

        void OnInternalResourceValueChanged((PCResource, int) resourceValueTuple)
        {
            Refresh();
        }

        void OnResourceValueChanged(PCResource resource, int value)
        {
            // The set's event fires for any of its resources, so only this entry's resource
            // triggers a refresh.
            if (resource == this.Model.Key)
            {
                Refresh();
            }
        }

        void OnResourceSetCleared()
        {
            Refresh();
        }

        void BindToResourceSet()
        {
            if (ResourceSet)
            {
                // Removing before adding keeps a single subscription when binding repeats, since
                // both Set and the ResourceSet setter call this.
                ResourceSet.EventResourceValueChanged -= OnResourceValueChanged;
                ResourceSet.EventResourceValueChanged += OnResourceValueChanged;
            }
        }

        void Refresh()
        {
            this.InvokeEventModelViewChanged();
        }

        void OnDisable()
        {
            if (ResourceSet != null)
            {
                ResourceSet.EventResourceValueChanged -= OnResourceValueChanged;
            }

            if (Model.Key != null)
            {
                Model.Key.EventNonSerializedValueChanged -= OnInternalResourceValueChanged;
            }

            if (Toggle)
            {
                // Resets the checkbox to on without invoking its callback, so OnResourceToggled
                // and the outward event do not fire during disable.
                Toggle.SetIsOnWithoutNotify(true);
            }

            // Going through the setter also restores IsResourceExtracted to true, pushes it to the
            // toggle and notifies bindings.
            DepositGroup = null;
            
            IsIgnored = false;
        }

        public void OnResourceToggled(bool toggle)
        {
            // Raised before DepositGroup is re-read, so an Active flag that a listener changes is
            // picked up below.
            EventResourceExtractionToggled?.Invoke(this.Resource, toggle);
            
            IsIgnored = !toggle;

            if (DepositGroup != null)
            {
                var resource = DepositGroup.Resources.FirstOrDefault(d => d.Resource == this.Resource);
                
                // With no matching entry, IsResourceExtracted keeps its previous value.
                if (resource != null)
                {
                    IsResourceExtracted = resource.Active;
                }
            }

            this.InvokeEventModelViewChanged();
        }
    }
}
