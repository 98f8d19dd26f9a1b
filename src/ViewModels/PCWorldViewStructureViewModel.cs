/*
 * Presents one building or road, supplied by an IStructureDetailsProvider, to the UI through
 * properties marked with MVVMBidingAttribute. These cover names, descriptions, resident, worker
 * and guest counts, produced and consumed resources, daily production estimates, construction or
 * upgrade costs and upgrade warnings. Set stores the model and raises the change event. If the
 * structure is perk-locked, Set also subscribes so that a single refresh follows the unlock.
 * Nearly every property is recomputed from Building or Road on each read. Upgrade-specific values
 * depend on the caller first setting BuildingToUpgradeFrom, BuildingInstanceToUpgradeFrom and
 * IsViewModelFromUpgradeButton.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VM.MVVM;
using Zenject;
using Sirenix.Utilities;
using UnityEngine;
using PC.Extensions;
using PC.Logistics;
using PC.Citizens;
using PC.Traits;
using PC.Buildings;


namespace PC.ViewModels
{
    /// <summary>
    /// The generic base holds Model. The bound getters read Model through Building, Road,
    /// RoadInstance and MovingBuildingInstance, so a null model makes most of them return empty
    /// strings, zero, false or null.
    /// </summary>
    public class PCWorldViewStructureViewModel : MVVMGenericDefaultViewModel<IStructureDetailsProvider>
    {
        /// <summary>
        /// Public so callers can reach it. Cleared in OnDestroy, and used as the last fallback
        /// source of materials in ConstructionResourcesNeedWithBuildingsInstancePriority.
        /// </summary>
        [Inject]
        public IUIController UIController;

        /// <summary>
        /// Supplies ProductivityPerCitizen, BaseTicksPerProductionTick, the day phase durations and
        /// EmergencyShiftTicks, which every daily production formula below uses.
        /// </summary>
        [Inject]
        PCDefaults Defaults;

        /// <summary>
        /// Holds the global resource amounts that CriticalWarningText compares against the upgrade
        /// cost for anything that is not a scavenger camp.
        /// </summary>
        [Inject]
        PCResourceManager ResourceManager;

        /// <summary>
        /// Only its ScavengerCampToWarehouse lock is read, to warn that a scavenger camp cannot yet
        /// be upgraded.
        /// </summary>
        [Inject]
        PC.TechTree.PCTechTreeManager TechTreeManager;

        /// <summary>
        /// Creates the two cached resource sets lazily, on the first read of ProducedResources or
        /// UsedResourcesFroProduction.
        /// </summary>
        [Inject]
        private PCResourceSet.Factory ResourceSetFactory;

        /// <summary>
        /// The building type being upgraded from. When its upgrade target equals Building,
        /// ConstructionResourcesNeed reports the upgrade cost instead of the full construction
        /// cost.
        /// </summary>
        public PCBuilding BuildingToUpgradeFrom { get; set; }
        /// <summary>
        /// The placed instance being upgraded. Its storage range, deposits, tile, supply and
        /// cluster drive CriticalWarningText and DoesUpgradeCreateNewDistrict.
        /// </summary>
        public PCBuildingInstance BuildingInstanceToUpgradeFrom { get; set; }
        /// <summary>
        /// An index into ProductivitySkilBonus, used only by
        /// GetDailyOutputForProducedResourceInCycle. The other daily calculations always use index
        /// 1, so both give the same skilled productivity only while this stays 1. It must be a
        /// valid index into that array.
        /// </summary>
        [SerializeField]
        int SkillLevelToCheckWhenCalculatingProductionDailyEfficiency = 1;

        /// <summary>
        /// Gates the new-district title and all of CriticalWarningText, so upgrade warnings appear
        /// only when the caller sets this.
        /// </summary>
        public bool IsViewModelFromUpgradeButton = false;

        /// <summary>
        /// Cached and reused across reads and cleared on every read, so a reference handed out
        /// earlier changes content the next time the property is read.
        /// </summary>
        private PCResourceSet _ProducedResources;
        private PCResourceSet _UsedResourcesFroProduction;

        /// <summary>
        /// Model is assigned before the null check, so passing null clears the model without
        /// raising a change event.
        /// </summary>
        public override void Set(IStructureDetailsProvider model)
        {
            Model = model;
            if (model == null)
                return;
            InvokeEventModelViewChanged();

            // An unlocked structure needs no unlock subscription. A locked building or road gets
            // RefreshOnUnlock attached so the view updates once its perk lock opens.
            if (IsUnlocked)
                return;
            if (Building)
            {
                Building.EventPerkLockUnlocked += RefreshOnUnlock;
            }
            if (Road)
            {
                Road.EventPerkLockUnlocked += RefreshOnUnlock;
            }
        }

        /// <summary>
        /// Releases references and destroys the cached resource sets. The implicit bool checks skip
        /// sets that were never created or are already destroyed.
        /// </summary>
        private void OnDestroy()
        {
            UIController = null;
            BuildingToUpgradeFrom = null;
            BuildingInstanceToUpgradeFrom = null;
            if (_ProducedResources)
                GameObject.DestroyImmediate(_ProducedResources);
            if (_UsedResourcesFroProduction)
                GameObject.DestroyImmediate(_UsedResourcesFroProduction);
        }

        /// <summary>
        /// Raises the change event, then detaches from both the building and the road so each
        /// subscription made in Set fires once. The handler argument is ignored, and its default
        /// lets the method also be called without one.
        /// </summary>
        private void RefreshOnUnlock(PC.TechTree.IPerkLock handler = null)
        {
            InvokeEventModelViewChanged();

            if (Building)
            {
                Building.EventPerkLockUnlocked -= RefreshOnUnlock;
            }
            if (Road)
            {
                Road.EventPerkLockUnlocked -= RefreshOnUnlock;
            }
        }

        void ResourceValueChanged((PCResource resource, int value) resourceValueTuple)
        {
            InvokeEventModelViewChanged();
        }
        
        /// <summary>
        /// The new-district header wins over the structure's own name. A building is preferred over
        /// a road, and the result is an empty string when there is neither.
        /// </summary>
        [MVVMBidingAttribute]
        public string StructureTitle
        {
            get
            {
                if (DoesUpgradeCreateNewDistrict)
                {
                    return LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_NewDistrictViaNewStorageHeader.GetTranslationFromId();
                }
                if (Building)
                    return Building.GetName();
                if (Road)
                    return Road.GetName();

                return "";
            }
        }

        /// <summary>
        /// Same precedence as StructureTitle, but returns the untranslated localization key rather
        /// than the translated text.
        /// </summary>
        [MVVMBidingAttribute]
        public string StructureTitleKey
        {
            get
            {
                if (DoesUpgradeCreateNewDistrict)
                {
                    return LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_NewDistrictViaNewStorageHeader;
                }
                if (Building)
                    return Building.GetNameKey();
                if (Road)
                    return Road.GetNameKey();

                return "";
            }
        }

        /// <summary>
        /// Building first, then road, else an empty string. HasDescription is derived from this
        /// value.
        /// </summary>
        [MVVMBidingAttribute]
        public string StructureDescription
        {
            get
            {
                if (Building)
                    return Building.GetDescription();
                if (Road)
                    return Road.GetDescription();

                return "";
            }
        }
        /// <summary>
        /// For a building this returns GetDescription() unchanged. For a road it translates the
        /// road's description key.
        /// </summary>
        [MVVMBidingAttribute]
        public string StructureDescriptionFromKey
        {
            get
            {
                if (Building)
                    return Building.GetDescription();
                if (Road)
                    return Road.GetDescriptionKey().GetTranslationFromId();

                return "";
            }
        }
        
        /// <summary>
        /// For a building this returns GetDescription(). For a road it returns the raw description
        /// key without translating it.
        /// </summary>
        [MVVMBidingAttribute]
        public string DescriptionKey
        {
            get
            {
                if (Building)
                    return Building.GetDescription();
                if (Road)
                    return Road.GetDescriptionKey();

                return "";
            }
        }

        [MVVMBidingAttribute]
        public PCBuilding Building => Model?.ProvideBuilding;

        [MVVMBidingAttribute]
        public PCLogisticRoad Road => Model?.ProvideRoad;

        /// <summary>
        /// A building's lock state takes precedence, and a road is consulted only when there is no
        /// building. With neither, the result is false, so IsUnlocked is true.
        /// </summary>
        [MVVMBidingAttribute]
        public bool IsLocked => Building ? Building.IsPerkLocked() : (Road && Road.IsPerkLocked());

        [MVVMBidingAttribute]
        public bool IsUnlocked => !IsLocked;

        [MVVMBidingAttribute]
        public PCLogisticRoadInstance RoadInstance => Model?.ProvideRoadInstance;

        /// <summary>
        /// Adds the resident function's capacity, cast to int, to the trait capacity modifier. For
        /// example, capacity 4 with modifier 2 shows "6". The string is empty when the building has
        /// no resident function.
        /// </summary>
        [MVVMBidingAttribute]
        public string TotalResidentsString
        {
            get
            {
                var funcCapacity = Building ? Building.GetFunctionByType(PCDataBuildingsModesTuple.EFunctionType.RESIDENT) : null;
                return !funcCapacity ? "" : string.Format("{0}",
                    (int) funcCapacity.Capacity +
                    (Building.BuildingTraitsManager
                        ? Building.BuildingTraitsManager.GetIntModifier(EBuildingModifiers.BUILDINGCAPACITYMODIFIER)
                        : 0));
            }
        }

        [MVVMBidingAttribute]
        public bool IsHoldingResidents
        {
            get
            {
                return Building && Building.GetFunctionByType(PCDataBuildingsModesTuple.EFunctionType.RESIDENT);
            }
        }
        
        /// <summary>
        /// Skilled slots are summed from the active mode's ProductionSlotsBySkills. The unskilled
        /// figure is the function's workforce slots minus the skilled ones, plus the trait modifier
        /// for unskilled slots. That figure is clamped at zero before the skilled slots are added
        /// back.
        /// </summary>
        [MVVMBidingAttribute]
        public int TotalWorkers
        {
            get
            {
                int unskilledSlots = 0;

                var slotstoDisplay = 0;
                int skilledSlots = 0;

                var funcFactory = Building ? Building.GetFunction() : null;

                if(funcFactory)
                {
                    var mode = funcFactory.RelatedBuildingMode;
                    if (mode)
                    {
                        var skillSlots = mode.ProductionSlotsBySkills;

                        if (!skillSlots.IsNullOrEmpty())
                        {
                            foreach (var skillSlot in skillSlots)
                            {
                                skilledSlots += skillSlot.Value;
                            }
                        }

                        // mode is already known non-null here, so the modifier is zero only when
                        // the mode has no traits manager.
                        unskilledSlots = (mode && mode.ModeTraitsManager) ? (mode.ModeTraitsManager.UnskilledWorkSlotsModifier) : (0);
                    }
                }
               
                // Factory, extractor and scavenger camp are checked in that order, and each match
                // overwrites slotstoDisplay, so the last function type found wins.
                var funcFactoryCheck = Building ? Building.GetFunctionByType(PCDataBuildingsModesTuple.EFunctionType.FACTORY) : null;
                if (funcFactoryCheck)
                    slotstoDisplay = funcFactoryCheck.GetWorkforceSlots() - skilledSlots;

                var funcExtractor = Building ? Building.GetFunctionByType(PCDataBuildingsModesTuple.EFunctionType.EXTRACTOR) : null;
                if (funcExtractor)
                    slotstoDisplay = funcExtractor.GetWorkforceSlots() - skilledSlots;

                var funcScivanger = Building ? Building.GetFunctionByType(PCDataBuildingsModesTuple.EFunctionType.SCAVENGERCAMP) : null;
                if (funcScivanger)
                    slotstoDisplay = funcScivanger.GetWorkforceSlots() - skilledSlots;
                // Example: 10 workforce slots, 3 skilled and a modifier of 2 give max(0, 7 + 2) +
                // 3 = 12. With 2 workforce slots and 3 skilled the negative part clamps, giving
                // max(0, -1) + 3 = 3.
                return Mathf.Max(0, slotstoDisplay + unskilledSlots) + skilledSlots;
            }
        }

        [MVVMBidingAttribute]
        public string TotalWorkersString => string.Format("{0}", TotalWorkers);

        /// <summary>
        /// Shows the service function's UsageSlots, or an empty string for buildings without a
        /// service function.
        /// </summary>
        [MVVMBidingAttribute]
        public string TotalGuestsString
        {
            get
            {
                var funcCapacity = Building ? Building.GetFunctionByType(PCDataBuildingsModesTuple.EFunctionType.SERVICE) : null;
                return !funcCapacity ? "" : funcCapacity.UsageSlots.ToString();
            }
        }

        /// <summary>
        /// Returns a localization key, not text: the building's custom guest name key when one is
        /// set, otherwise the general guest key.
        /// </summary>
        [MVVMBidingAttribute]
        public string GuestsLabelKey
        {
            get
            {
                if (Building != null && !Building.Asset.Data.CustomGuestsNameKey.IsNullOrEmpty())
                {
                    return Building.Asset.Data.CustomGuestsNameKey;
                }
                return LocalizationStaticKeys.BUILDINGPANEL_Leisure_General_Guest_Name;
            }
        }

        [MVVMBidingAttribute]
        public bool IsServiceBuilding
        {
            get
            {
                return Building && Building.GetFunctionByType(PCDataBuildingsModesTuple.EFunctionType.SERVICE);
            }
        }

        /// <summary>
        /// Positive entries in the function's Resources are outputs. They are copied into the
        /// cached set with multiplier 1 each time this is read. The result is null when the
        /// building has no function, while the cached set itself is kept.
        /// </summary>
        [MVVMBidingAttribute]
        public PCResourceSet ProducedResources
        {
            get
            {
                var funcFactory = Building ? Building.GetFunction() : null;
                if (!funcFactory)
                    return null;
                
                if(!_ProducedResources)
                    _ProducedResources = ResourceSetFactory.Create();
                
                _ProducedResources.ClearSet();

                foreach (var resource in funcFactory.Resources.ValueByResource)
                {
                    if (resource.Value > 0)
                        _ProducedResources.AddResource(resource.Key, resource.Value, 1f);
                }

                return _ProducedResources;
            }
        }
        
        /// <summary>
        /// Entries at or below zero are inputs, stored as their absolute value, so a zero entry
        /// appears as a zero amount. This shares the cache rules of ProducedResources.
        /// </summary>
        [MVVMBidingAttribute]
        public PCResourceSet UsedResourcesFroProduction
        {
            get
            {
                var funcFactory = Building ? Building.GetFunction() : null;
                if (!funcFactory)
                    return null;
                
                if(!_UsedResourcesFroProduction)
                    _UsedResourcesFroProduction = ResourceSetFactory.Create();
                
                _UsedResourcesFroProduction.ClearSet();

                foreach (var resource in funcFactory.Resources.ValueByResource)
                {
                    if (resource.Value <= 0)
                        _UsedResourcesFroProduction.AddResource(resource.Key, Math.Abs(resource.Value), 1f);
                }

                return _UsedResourcesFroProduction;
            }
        }

        /// <summary>
        /// False both when the list is null, because there is no function, and when it is empty.
        /// Each check builds the whole list again.
        /// </summary>
        [MVVMBidingAttribute]
        public bool AnyDailyUsageMaterials => !UsedResourcesForProductionDaily.IsNullOrEmpty();

        /// <summary>
        /// Builds a new list on every read. Each input's daily figure is its per-cycle amount
        /// scaled by GetDailyOutputForProducedResourceInCycle, which assumes the mode's full
        /// planned workforce.
        /// </summary>
        [MVVMBidingAttribute]
        public List<PCProductionEfficiencyResourcesModel> UsedResourcesForProductionDaily
        {
            get
            {
                var function = Building ? Building.GetFunction() : null;
                if (!function)
                    return null;
                
                var resourcesByProductionEfficiency = new List<PCProductionEfficiencyResourcesModel>();

                foreach (var resource in function.Resources.ValueByResource)
                {
                    if (resource.Value <= 0)
                    {
                        var resourceProduced = new PCProductionEfficiencyResourcesModel()
                        {
                            Resource = resource.Key,
                            Efficiency = GetDailyOutputForProducedResourceInCycle(Math.Abs(resource.Value))
                        };
                        resourcesByProductionEfficiency.Add(resourceProduced);
                    }
                }
                return resourcesByProductionEfficiency;
            }
        }

        [MVVMBidingAttribute]
        public bool AnyDailyUsageProducts => !ProducedResourcesDaily.IsNullOrEmpty();

        /// <summary>
        /// Mirror of UsedResourcesForProductionDaily for outputs, meaning positive entries, with
        /// the same full-workforce assumption and a new list per read.
        /// </summary>
        [MVVMBidingAttribute]
        public List<PCProductionEfficiencyResourcesModel> ProducedResourcesDaily
        {
            get
            {
                var function = Building ? Building.GetFunction() : null;
                if (!function)
                    return null;
                
                var resourcesByProductionEfficiency = new List<PCProductionEfficiencyResourcesModel>();

                foreach (var resource in function.Resources.ValueByResource)
                {
                    if (resource.Value > 0)
                    {
                        var resourceProduced = new PCProductionEfficiencyResourcesModel()
                            {Resource = resource.Key, Efficiency = GetDailyOutputForProducedResourceInCycle(resource.Value)};
                        resourcesByProductionEfficiency.Add(resourceProduced);
                    }
                }
                return resourcesByProductionEfficiency;
            }
            
        }

        /// <summary>
        /// Slots marks the unskilled entry with a null key, so the list is empty when no unskilled
        /// slots exist. Each output's figure is the daily cycles that unskilled workers alone
        /// complete, times the per-cycle amount.
        /// </summary>
        [MVVMBidingAttribute]
        public List<PCProductionEfficiencyResourcesModel> ResourcesProducedDailyByUnskilledWorkers
        {
            get
            {
                var resourcesByProductionEfficiency = new List<PCProductionEfficiencyResourcesModel>();
                // Slots is rebuilt on every access, so this guard and the lookup below each
                // compute it separately.
                if (this.Building == null || this.Building.GetFunction() == null || !Slots.Exists(kvp => kvp.Key == null))
                {
                    return resourcesByProductionEfficiency;
                }

                foreach (var resource in Building.GetFunction().Resources.ValueByResource)
                {

                    if (resource.Value > 0)
                    {
                        var unskilledWorkersSlots =
                            Slots.FirstOrDefault(kvp => kvp.Key == null);

                        var resourceProduced = new PCProductionEfficiencyResourcesModel()
                            {Resource = resource.Key, Efficiency = GetDailyEfficiencyBasedOnProductionPoints(unskilledWorkersSlots.Value * Defaults.ProductivityPerCitizen)* resource.Value };
                        resourcesByProductionEfficiency.Add(resourceProduced);
                    }
                }

                return resourcesByProductionEfficiency;
            }
        }
        
        /// <summary>
        /// For each output, sums the daily cycles contributed by every skilled entry, using base
        /// productivity plus the skill's bonus at index 1 times its slot count, then multiplies by
        /// the per-cycle amount. Each entry passes through
        /// GetDailyEfficiencyBasedOnProductionPoints on its own, so the sum equals one combined
        /// calculation.
        /// </summary>
        [MVVMBidingAttribute]
        public List<PCProductionEfficiencyResourcesModel> ResourcesProducedDailyBySKilledWorkers
        {
            get
            {
                var resourcesByProductionEfficiency = new List<PCProductionEfficiencyResourcesModel>();
                if (this.Building == null || this.Building.GetFunction() == null || !Slots.Exists(kvp=>kvp.Key != null))
                {
                    return resourcesByProductionEfficiency;
                }
                
                foreach (var resource in Building.GetFunction().Resources.ValueByResource)
                {

                    if (resource.Value > 0)
                    {
                        var producedTotal = 0f;
                        foreach (var keyValuePair in Slots.Where(kvp=>kvp.Key != null).ToList())
                        {
                            producedTotal += GetDailyEfficiencyBasedOnProductionPoints(keyValuePair.Value * (Defaults.ProductivityPerCitizen + keyValuePair.Key.Asset.Data.ProductivitySkilBonus[1]));
                        }
                        
                        var resourceProduced = new PCProductionEfficiencyResourcesModel()
                            {Resource = resource.Key, Efficiency = producedTotal * resource.Value};
                        resourcesByProductionEfficiency.Add(resourceProduced);
                    }
                }

                return resourcesByProductionEfficiency;
            }
        }
        
        /// <summary>
        /// Estimates output during an emergency shift across all slots, both skilled and unskilled.
        /// Unlike the other daily figures, it scales by EmergencyShiftTicks times the duration of
        /// the phase named "Phase_Rest" instead of the first phase.
        /// </summary>
        [MVVMBidingAttribute]
        public List<PCProductionEfficiencyResourcesModel> ResourcesProducedDailyDuringEmergencyShift
        {
            get
            {
                var resourcesByProductionEfficiency = new List<PCProductionEfficiencyResourcesModel>();
                if (this.Building == null || this.Building.GetFunction() == null || Slots.IsNullOrEmpty() )
                {
                    return resourcesByProductionEfficiency;
                }
                
                foreach (var resource in Building.GetFunction().Resources.ValueByResource)
                {

                    if (resource.Value > 0)
                    {
                        var producedTotal = 0f;

                        foreach (var buildingFunctionWorkSlot in Slots)
                        {
                            var productivity = Defaults.ProductivityPerCitizen;
                            if (buildingFunctionWorkSlot.Key != null)
                            {
                                productivity += buildingFunctionWorkSlot.Key.Asset.Data.ProductivitySkilBonus[1];
                            }

                            productivity *= buildingFunctionWorkSlot.Value;
                            
                            // First throws when no phase is named "Phase_Rest", so Defaults must
                            // define that phase for this property to work.
                            producedTotal += Defaults.Data.EmergencyShiftTicks * Defaults.Data.Phases.First(p => p.Item1 == "Phase_Rest").Item2 / Defaults.BaseTicksPerProductionTick *
                                             productivity;
                        }

                        producedTotal *= resource.Value;
                        // Dividing by production points turns the accumulated work into cycles,
                        // which the multiplication above has already scaled by the output amount
                        // per cycle.
                        producedTotal /= Building.GetFunction().GetProductionPoints();


                        var resourceProduced = new PCProductionEfficiencyResourcesModel()
                            {Resource = resource.Key, Efficiency = producedTotal};
                        resourcesByProductionEfficiency.Add(resourceProduced);
                    }
                }

                return resourcesByProductionEfficiency;
            }
        }
        
        /// <summary>
        /// Converts productivity into daily production cycles as the first phase's duration divided
        /// by BaseTicksPerProductionTick, times productivity, divided by the function's production
        /// points. Example: duration 600, 10 base ticks, productivity 50 and 100 points give 600 /
        /// 10 * 50 / 100 = 30. The result is 0 when there is no function or when points or
        /// productivity are zero.
        /// </summary>
        private float GetDailyEfficiencyBasedOnProductionPoints(int productivity)
        {
            var function = Building ? Building.GetFunction() : null;
            if (!function || function.GetProductionPoints() == 0)
            {
                return 0f;
            }

            if (productivity == 0)
            {
                return 0f;
            }

            
            // The float cast on the first operand makes the whole expression floating point, so
            // fractional cycle counts survive.
            return (float)Defaults.Data.Phases[0].Item2 / Defaults.BaseTicksPerProductionTick * productivity / function.GetProductionPoints();
        }

        /// <summary>
        /// Computes the planned full-staff productivity of the active mode, then scales daily
        /// cycles by the per-cycle amount. Example: 10 asset slots, 3 skilled with bonus 50 and
        /// base 100 give 7 * 100 + 3 * 150 = 1150. It returns 0 without a building but expects the
        /// building to have a function.
        /// </summary>
        private float GetDailyOutputForProducedResourceInCycle(int producedResourcesForOneProductionCycle)
        {
            if (!Building)
            {
                return 0;
            }
            
            // Uses the asset's FunctionWorkforceSlots, so the trait modifier for unskilled slots
            // is left out here, unlike in Slots and TotalWorkers.
            var totalSlotsByWorkersPerCycle = Building.GetFunction().RelatedBuildingMode.Asset.Data.FunctionWorkforceSlots;
            int skillSlotCount = 0;
            Building.GetFunction().RelatedBuildingMode.ProductionSlotsBySkills.ForEach(sk => skillSlotCount += sk.Value);
            
            var unskilledProductivity = (totalSlotsByWorkersPerCycle - skillSlotCount) * Defaults.ProductivityPerCitizen;
            var skillProductivity = 0;
            Building.GetFunction().RelatedBuildingMode.ProductionSlotsBySkills.ForEach(sk => skillProductivity += (sk.Key.Asset.Data.ProductivitySkilBonus[SkillLevelToCheckWhenCalculatingProductionDailyEfficiency] + Defaults.ProductivityPerCitizen) * sk.Value);

            return GetDailyEfficiencyBasedOnProductionPoints(unskilledProductivity + skillProductivity) * producedResourcesForOneProductionCycle;

        }

        /// <summary>
        /// Formats DailyOutput with one decimal place.
        /// </summary>
        [MVVMBidingAttribute]
        public string DailyProductionString => DailyOutput.ToString("0.0");

        /// <summary>
        /// Takes the icon of the first produced resource, or null when nothing is produced. Reading
        /// ProducedResources twice rebuilds the cached set twice.
        /// </summary>
        [MVVMBidingAttribute]
        public Sprite ProductIcon
        {
            get
            {
                if (!ProducedResources)
                    return null;

                var res = ProducedResources.ValueByResource.Keys.FirstOrDefault();
                if (!res)
                    return null;

                return res.Icon;
            }
        }

        /// <summary>
        /// Counts the entries in ProductionSlotsBySkills, not their slot totals, as skilled
        /// workers. Each gets a fixed bonus of 50, and the rest of TotalWorkers work at base
        /// productivity. Example: 12 workers, 2 entries and base 100 give 10 * 100 + 2 * 150 =
        /// 1300. It expects a building with a function whenever Building is set.
        /// </summary>
        float DailyOutput
        {
            get
            {
                if (!Building)
                    return 0;

                var mode = Building.GetFunction().RelatedBuildingMode;
                var skillsSlots = mode.ProductionSlotsBySkills.Count;
                var workersLeft = TotalWorkers - skillsSlots;
                const int unskilledSkillLevelsToMotivationPhaseDuration = 50;

                // Only the first produced resource's per-cycle amount is used. It is zero when
                // nothing is produced.
                var producedCount = ProducedResources.ValueByResource.Values.FirstOrDefault();

                var unskilledProductivity = workersLeft * Defaults.ProductivityPerCitizen;
                var skillProductivity = skillsSlots * (Defaults.ProductivityPerCitizen + unskilledSkillLevelsToMotivationPhaseDuration);

                return GetDailyEfficiencyBasedOnProductionPoints(unskilledProductivity + skillProductivity) * producedCount;
            }
        }

        /// <summary>
        /// True only for factories and extractors. Scavenger camps are not counted here, although
        /// TotalWorkers includes their slots.
        /// </summary>
        [MVVMBidingAttribute]
        public bool IsProductionBuilding
        {
            get
            {
                return Building &&
                       Building.ContainsFunctionOfAtLeastOneType(new PCDataBuildingsModesTuple.EFunctionType[]
                           {PCDataBuildingsModesTuple.EFunctionType.FACTORY, PCDataBuildingsModesTuple.EFunctionType.EXTRACTOR});
            }
        }
        /// <summary>
        /// When upgrading into exactly this building, this returns the upgrade cost. Otherwise it
        /// returns the building's construction materials, or a road's only when no road instance
        /// exists yet, and null in every other case.
        /// </summary>
        [MVVMBidingAttribute]
        public PCResourceSet ConstructionResourcesNeed
        {
            get
            {
                if (BuildingToUpgradeFrom && BuildingToUpgradeFrom.GetUpgradeBuilding() == Building)
                    return BuildingToUpgradeFrom.GetResourcesNeedForUpgrade(Building);

                PCResourceSet res = null;
                if (Building != null)
                    res = Building.GetConstructionMaterials();
                else if (Road != null && RoadInstance == null)
                    res = Road.GetConstructionMaterials();

                return res;
            }
        }

        /// <summary>
        /// Any upgrade source takes priority, even one whose upgrade target differs from Building.
        /// If no building or unbuilt road applies, it falls back to the controller's materials for
        /// new builds.
        /// </summary>
        [MVVMBidingAttribute]
        public PCResourceSet ConstructionResourcesNeedWithBuildingsInstancePriority
        {
            get
            {
                
                if (BuildingToUpgradeFrom)
                    return (BuildingToUpgradeFrom.GetResourcesNeedForUpgrade(Building));
                if (Building != null)
                    return (Building.GetConstructionMaterials());
                if (Road != null && RoadInstance == null)
                    return (Road.GetConstructionMaterials());

                return (UIController.GetMaterialsForNewBuilds());
            }
        }

        [MVVMBidingAttribute]
        public bool HasDescription
        {
            get
            {
                return !StructureDescription.IsNullOrEmpty();
            }
        }

        [MVVMBidingAttribute]
        public PCMovingBuildingInstance MovingBuildingInstance
        {
            get
            {
                return Model?.ProvideMovingBuildingInstance;
            }
        }

        /// <summary>
        /// True only when the building has a traits manager reporting at least one influencing
        /// trait, queried with the flag set to true.
        /// </summary>
        [MVVMBidingAttribute]
        public bool InfluencedByTraits => Building != null  && Building.BuildingTraitsManager && Building.BuildingTraitsManager.InfluencedByTraits(true).Any();

        [MVVMBidingAttribute]
        public PCTraitsBuildingEffectHandler BuildingTraitsHandler
        {
            get
            {
                if (!Building)
                    return null;

                return Building.BuildingTraitsManager;
            }
        }
        
        // Refresh
 
        public void RefreshModelView()
        {
            // Lets outside code force every bound property to be read again after state changes
            // this view model does not observe.
            InvokeEventModelViewChanged();
        }

        /// <summary>
        /// Defers the refresh by 0.1 seconds through LeanTween, so bindings re-read values after
        /// pending changes have been applied.
        /// </summary>
        public void RefreshDelayed()
        {
            LeanTween.delayedCall(0.1f, RefreshModelView);
        }
        

        /// <summary>
        /// A fixed translated text, independent of the model, meant for the storage-limit function
        /// description.
        /// </summary>
        [MVVMBidingAttribute]
        public string FunctionIncreaseStorageLimitDescription
        {
            get
            {
                return LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_FunctionIncreaseStorageLimitDescription.GetTranslationFromId();
            }
        }

        /// <summary>
        /// A storage tier above zero on the active mode means the building raises the global
        /// storage limit. Buildings without a function report false.
        /// </summary>
        [MVVMBidingAttribute]
        public bool IncreasesGlobalStorageLimit
        {
            get
            {
                if (!Building)
                    return false;
                PCBuildingFunction func = Building.GetFunction();
                return func && func.RelatedBuildingMode.Asset.Data.StorageTier > 0;
            }
        }
        [MVVMBidingAttribute]
        public bool ShowNewDistrictLabel => DoesUpgradeCreateNewDistrict;
        
        /// <summary>
        /// Requires upgrade mode, a scavenger camp source, a warehouse target and an inactive
        /// cluster on the source instance. The instance null check comes before IsScavengerCamp
        /// because that property dereferences the instance.
        /// </summary>
        bool DoesUpgradeCreateNewDistrict =>
                    IsViewModelFromUpgradeButton &&
                    (BuildingInstanceToUpgradeFrom &&
                     IsScavengerCamp &&
                     Building &&
                     BuildingInstanceToUpgradeFrom.ClusterInfo &&
                     BuildingInstanceToUpgradeFrom.ClusterInfo.Cluster &&
                     !BuildingInstanceToUpgradeFrom.ClusterInfo.Cluster.Active
                     && Building.IsWarehouse());

        /// <summary>
        /// Matches scavenger camp functions but excludes the encampment kind. It reads
        /// BuildingInstanceToUpgradeFrom without a null check, so callers must ensure an instance
        /// is set.
        /// </summary>
        bool IsScavengerCamp => BuildingInstanceToUpgradeFrom.ActiveFunction is PCBuildingFunctionScavengerCamp &&
                                !(BuildingInstanceToUpgradeFrom.ActiveFunction is PCBuildingFunctionEncampment);

        /// <summary>
        /// Returns the first warning that applies, in priority order, and an empty string when none
        /// applies or when not in upgrade mode with both upgrade sources set.
        /// </summary>
        [MVVMBidingAttribute]
        public string CriticalWarningText {
            get
            {
                if (IsViewModelFromUpgradeButton && BuildingToUpgradeFrom && BuildingInstanceToUpgradeFrom)
                {
                    // res ends up as the cost from ConstructionResourcesNeed, which is the upgrade
                    // cost when BuildingToUpgradeFrom upgrades into Building.
                    PCResourceSet res = null;
                    if (res == null)
                        res = ConstructionResourcesNeed;
                    
                    bool usageGroupsCompatible = BuildingToUpgradeFrom.Asset.Data.UseGroupForDepositProduction;
                    
                    // The value is null when the source has no deposit instance. In that case
                    // HasValue is false below, so no scavenging warning is raised.
                    var depositsHasEmptyResorces =
                        BuildingInstanceToUpgradeFrom.GetStructureInstance().GetResourceDepositInstance()
                            ?.ResourceDepositsCollection.IsEmptyOrHasEmptyResources();
                    // Scavenging is required when the source building uses group deposit
                    // production and its deposits are neither empty nor holding empty resources.
                    var requireScavenginForDeposit = usageGroupsCompatible && depositsHasEmptyResorces.HasValue && !depositsHasEmptyResorces.Value;
                    
                    // The storage proximity check comes first, so it hides every other warning.
                    if (!BuildingInstanceToUpgradeFrom.IsInRangeOfAnyStorageBuilding())
                    {
                        return LocalizationStaticKeys.BUILDINGPANEL_Building_NeedStorageInProximityWarning.GetTranslationFromId();
                    } else if(requireScavenginForDeposit)
                    {
                        return LocalizationStaticKeys.BUILDINGPANEL_Derelict_NeedsScavengeBeforeUpgrade.GetTranslationFromId();
                    }
                    else if (IsScavengerCamp)
                    {
                        // The water check uses only the center tile of the source structure, and
                        // either deep or shallow water blocks the upgrade.
                        var isWaterBuilding = BuildingInstanceToUpgradeFrom.GetStructureInstance()
                            .CenterTile;
                        
                        if (isWaterBuilding.IsDeepWater() || isWaterBuilding.IsShallowWater())
                        {
                            return LocalizationStaticKeys.NOTIFICATIONS_BuildWarning_Water.GetTranslationFromId();
                        }
                        else if (TechTreeManager.GetState().ScavengerCampToWarehouse.IsLocked())
                        {
                            return LocalizationStaticKeys
                                .TOOLTIPDESCRIPTIONS_PathfinderStorageTechnologyNeededDescription
                                .GetTranslationFromId();
                        }
                        else if (!BuildingInstanceToUpgradeFrom.ProvideStructureInstance.StructureResourceManager
                            .SupplyManager.ContainsResources(res))
                        {
                            return LocalizationStaticKeys.BUILDINGPANEL_Building_NotEnoughResourcesForScavengerCampUpgrade
                                .GetTranslationFromId();
                        }
                    }else if (res.ValueByResource
                        .Where(n => n.Value > ResourceManager.GetResourceAmount(n.Key.GetId()))
                        .Select(n => n.Key).ToList().Count > 0)
                    {
                        return LocalizationStaticKeys.BUILDINGPANEL_Building_NotEnoughResourcesForUpgrade
                            .GetTranslationFromId();
                    }

                    // Area cohesion is checked last. It is reached only when no earlier check
                    // returned, for example a scavenger camp that passed all its checks.
                    if (!BuildingInstanceToUpgradeFrom.CheckUpgradeAreaCohesion(Building))
                    {
                        return LocalizationStaticKeys.BUILDINGPANEL_Building_AreaTooSmallToUpgrade
                            .GetTranslationFromId();
                    }
                    
                }

                return "";
            }
        }

        [MVVMBidingAttribute]
        public bool IsSocialBuilding
        {
            get
            {
                return Building != null && Building.Asset.Data.SocialBuilding;
            }
        }

        /// <summary>
        /// Lists work slots for factories and extractors with positive workforce slots. Each skill
        /// with a positive count gets one entry, and a final null-keyed entry holds the unskilled
        /// remainder. Example: 10 asset slots and skills {A: 2, B: 0, C: 1} give A: 2, C: 1 and
        /// null: 7, plus any trait modifier.
        /// </summary>
        [MVVMBidingAttribute]
        public List<KeyValuePair<PCCitizenSkill, int>> Slots
        {
            get
            {
                var result = new List<KeyValuePair<PCCitizenSkill, int>>();
                if (!Building || Building.GetFunction() == null || ((Building.GetFunction().Type != PCDataBuildingsModesTuple.EFunctionType.FACTORY &&
                                                                     Building.GetFunction().Type != PCDataBuildingsModesTuple.EFunctionType.EXTRACTOR) ||
                                                                    Building.GetFunction().GetWorkforceSlots() <= 0))
                {
                    return result;
                }

                var mode = Building.GetFunction().RelatedBuildingMode;
                var skillSlots = mode.ProductionSlotsBySkills;
                var totalSkillSlots = 0;
                foreach (var skillSlot in skillSlots)
                {
                    if (skillSlot.Value > 0)
                    {
                        totalSkillSlots += skillSlot.Value;
                        result.Add(skillSlot);
                    }
                }

                var unskilledSlots = mode.Asset.Data.FunctionWorkforceSlots - totalSkillSlots;
                unskilledSlots += mode.ModeTraitsManager ? (mode.ModeTraitsManager.UnskilledWorkSlotsModifier) : (0);
                // The unskilled entry is added only when the remainder stays positive after the
                // modifier, so consumers treat a missing null key as having no unskilled workers.
                if (unskilledSlots > 0)
                {
                    result.Add(new KeyValuePair<PCCitizenSkill, int>(null, unskilledSlots));
                }

                return result;
            }
        }

        /// <summary>
        /// Uses the same daily-cycle formula as GetDailyEfficiencyBasedOnProductionPoints, applied
        /// inline to the whole workforce from Slots with the skill bonus at index 1, and formats
        /// the result to one decimal place.
        /// </summary>
        [MVVMBidingAttribute]
        public string DailyCyclesString
        {
            get
            {
                if (this.Building == null || this.Building.GetFunction() == null)
                {
                    return "";
                }
                var workPoints = this.Building.GetFunction().GetProductionPoints();
                float totalProductivity = 0;
                foreach (var keyValuePair in Slots)
                {
                    
                    var productivity = Defaults.ProductivityPerCitizen;
                    if (keyValuePair.Key != null)
                    {
                        productivity += keyValuePair.Key.Asset.Data.ProductivitySkilBonus[1];
                    }

                    totalProductivity += (productivity * keyValuePair.Value);
                }
                
                // Example: 7 unskilled at base 100 and 3 skilled with bonus 50 give 1150. With a
                // phase of 600, 10 base ticks and 100 points this is 600 / 10 * 1150 / 100 =
                // 690.0.
                var efficiency = (float)(Defaults.Data.Phases[0].Item2) / (float)Defaults.BaseTicksPerProductionTick * totalProductivity / (float)workPoints;

                return efficiency.ToString("F1");
            }
        }

        /// <summary>
        /// Fills the BuiltAmount placeholder with the number of placed instances of this building,
        /// or returns an empty string when there is no building.
        /// </summary>
        [MVVMBidingAttribute]
        public string CurrentlyBuiltText
        {
            get
            {
                if (Building == null) return "";

                return LocalizationStaticKeys.BUILDINGPANEL_CurrentlyBuilt_Label.GetTranslationFromId(
                    new Dictionary<string, string>
                        {{"BuiltAmount" , Building.BuildingInstances.Count.ToString()}});
            }

        }
    }
}
