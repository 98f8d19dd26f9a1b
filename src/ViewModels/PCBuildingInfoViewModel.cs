/*
 * Feeds an info panel with the details of a structure (a building or a road): descriptions, guest
 * and resident counts, workforce slots, consumed and produced resources as daily rates,
 * electricity output, construction cost and experience output. Set stores the model, resets
 * FunctionIndex and raises the model-view-changed event so bindings re-read; SetFunctionIndex does
 * the same for choosing which building function is described. Most function-dependent getters go
 * through FunctionForInfo, which yields null when there is no building or the index is out of
 * range. Daily rates come from GetDailyOutputForProducedResourceInCycle, which totals workforce
 * productivity and hands it to GetDailyEfficiencyBasedOnProductionPoints for scaling by the
 * Defaults timing values and the function's production points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PC.Buildings;
using PC.Citizens;
using PC.Logistics;
using PC.TerrainGrid;
using PC.Extensions;
using PC.Traits;
using PCResourcesManagementSystem;
using Sirenix.Utilities;
using UnityEngine;
using VM;
using VM.MVVM;
using VM.Odin;
using Zenject;

namespace PC.ViewModels
{
    public partial class PCBuildingInfoViewModel : MVVMGenericDefaultViewModel<IStructureDetailsProvider>
    {
        [Inject] PCResourceSet.Factory ResourceSetFactory;
        /// <summary>
        /// Supplies the phase table, tick ratio, per-citizen productivity, textbook experience and
        /// production-to-experience ratio used by the rate calculations below.
        /// </summary>
        [Inject] PCDefaults Defaults;

        /// <summary>
        /// Only checked for null here: TechnicalDescriptionLiteral stays empty while this reference
        /// is unassigned.
        /// </summary>
        [SerializeField] PCTechTreePerkViewModel TechTreePerkViewModel;

        /// <summary>
        /// When set, ConstructionResourcesNeed reports the cost of upgrading from this building to
        /// Building instead of the full construction cost.
        /// </summary>
        public PCBuilding BuildingToUpgradeFrom { get; set; }

        /// <summary>
        /// FunctionIndex goes back to 0 so an index chosen for the previous building does not carry
        /// over to the new one's function list.
        /// </summary>
        public override void Set(IStructureDetailsProvider model)
        {
            Model = model;
            FunctionIndex = 0;
            InvokeEventModelViewChanged();
        }

        /// <summary>
        /// No range check here; an index at or past Functions.Count makes FunctionForInfo return
        /// null, which blanks the function-dependent bindings.
        /// </summary>
        public void SetFunctionIndex(int index)
        {
            FunctionIndex = index;
            InvokeEventModelViewChanged();
        }

        [MVVMBiding]
        public PCBuilding Building => Model?.ProvideBuilding;

        [MVVMBiding]
        public PCLogisticRoad Road => Model?.ProvideRoad;

        /// <summary>
        /// Building description, then a blank line and the translated description of the function
        /// at FunctionIndex when the building has functions.
        /// </summary>
        private string TechnicalDescriptionLiteral
        {
            get
            {
                var info = "";

                if (TechTreePerkViewModel != null && Building != null)
                {
                    info += Building.GetDescription();
                    if (!Building.Functions.IsNullOrEmpty())
                        info += "\n\n" + Building.Functions[FunctionIndex].FunctionDescriptionKey.GetTranslationFromId();
                }

                return info;
            }
        }


        /// <summary>
        /// "\n\n" is replaced before "\n" so a paragraph break becomes one space, not two: "A\n\nB"
        /// becomes "A B".
        /// </summary>
        [MVVMBiding]
        public string TechnicalDescription => TechnicalDescriptionLiteral.Replace("\n\n", " ").Replace("\n", " ");

        public int FunctionIndex { get; set; }

        /// <summary>
        /// Null when there is no building or FunctionIndex is at or past the function count;
        /// callers treat null as "nothing to show".
        /// </summary>
        private PCBuildingFunction FunctionForInfo
        {
            get
            {
                if (!Building)
                    return null;

                if (FunctionIndex >= Building.Functions.Count)
                    return null;

                return Building.Functions[FunctionIndex];
            }
        }

        [MVVMBiding]
        public PCLogisticRoadInstance RoadInstance => Model?.ProvideRoadInstance;

        /// <summary>
        /// Service functions show UsageSlots, all others Capacity; IsServiceBuilding is false when
        /// no function is selected, so the service branch never sees null.
        /// </summary>
        [MVVMBiding]
        public string TotalGuestsString
        {
            get
            {
                var functionForInfo = FunctionForInfo;
                if (IsServiceBuilding)
                {
                    return functionForInfo.UsageSlots.ToString();
                }
                 
                if (!functionForInfo)
                    return "";

                return functionForInfo.Capacity.ToString();
            }
        }

        [MVVMBiding]
        public bool IsServiceBuilding => FunctionForInfo && FunctionForInfo.Type == PCDataBuildingsModesTuple.EFunctionType.Service;


        /// <summary>
        /// Consumed resources are the entries with a value of zero or below. For non-generators the
        /// absolute amount is converted to a daily rate, e.g. -3 becomes
        /// GetDailyOutputForProducedResourceInCycle(3); for electricity generators the raw value,
        /// e.g. -3, is passed through unconverted. Null when no function is selected.
        /// </summary>
        [MVVMBiding]

        public List<PCProductionEfficiencyResourcesModel> UsedResourcesForProduction
        {
            get
            {
                var functionForInfo = FunctionForInfo;

                if (!functionForInfo)
                    return null;
              

                var mr = new List<PCProductionEfficiencyResourcesModel>();


                if (!IsElectricityGeneratorBuilding)
                {
                    foreach (var rvp in functionForInfo.Resources.ValueByResource)
                    {
                        if (rvp.Value <= 0)
                        {
                            PCProductionEfficiencyResourcesModel ror = new PCProductionEfficiencyResourcesModel()
                            {
                                Resource = rvp.Key, Efficiency =  GetDailyOutputForProducedResourceInCycle(Math.Abs(rvp.Value))
                            };
                            mr.Add(ror);
                        }
                    }

                }

                else
                {
                    foreach (var rvp in functionForInfo.Resources.ValueByResource)
                    {
                        if (rvp.Value <= 0)
                        {
                            PCProductionEfficiencyResourcesModel ror = new PCProductionEfficiencyResourcesModel()
                            {
                                Resource = rvp.Key, Efficiency =  rvp.Value
                            };
                            mr.Add(ror);
                        }
                    }
                }

                return mr;
            }
        }

        /// <summary>
        /// Entries with a positive value, each converted to a daily rate; null when no function is
        /// selected, an empty list when nothing is produced.
        /// </summary>
        [MVVMBiding]
        public List<PCProductionEfficiencyResourcesModel> ProducedResources
        {
            get
            {
                var functionForInfo = FunctionForInfo;

                if (!functionForInfo)
                    return null;

                var mr = new List<PCProductionEfficiencyResourcesModel>();

                foreach (var rvp in functionForInfo.Resources.ValueByResource)
                {
                    if (rvp.Value > 0)
                    {
                        PCProductionEfficiencyResourcesModel ror = new PCProductionEfficiencyResourcesModel()
                        {
                            Resource = rvp.Key, Efficiency = GetDailyOutputForProducedResourceInCycle(rvp.Value)
                        };
                        mr.Add(ror);
                    }
                }

                return mr;
            }
        }

        /// <summary>
        /// Returns 0 for no function, zero production points (keeping the division defined) or zero
        /// productivity. Otherwise the second item of the first Phases entry divided by
        /// BaseTicksPerProductionTick, times productivity, divided by production points: with 600,
        /// 10, productivity 20 and 40 points, 600 / 10 * 20 / 40 = 30.
        /// </summary>
        private float GetDailyEfficiencyBasedOnProductionPoints(int productivity)
        {
            var functionForInfo = FunctionForInfo;
            if (!functionForInfo || functionForInfo.GetProductionPoints() == 0)
                return 0;

            if (productivity == 0)
                return 0;

            // The float cast on the divisor keeps the first division from truncating as integer
            // division.
            return Defaults.Data.Phases[0].Item2 / (float) Defaults.BaseTicksPerProductionTick * productivity / functionForInfo.GetProductionPoints();
        }

        /// <summary>
        /// Productivity counts unskilled slots (total slots minus skill slots) at
        /// ProductivityPerCitizen each, and each skill slot at its skill bonus plus
        /// ProductivityPerCitizen. With 5 slots, 2 skill slots of bonus 3 and
        /// ProductivityPerCitizen 4: (5 - 2) * 4 + (3 + 4) * 2 = 26, whose daily efficiency is then
        /// multiplied by the per-cycle amount.
        /// </summary>
        private float GetDailyOutputForProducedResourceInCycle(int producedResourcesForOneProductionCycle)
        {
            if (!Building)
                return 0;

            var d = ((PCBuildingModeAsset) (FunctionForInfo.RelatedBuildingMode).Asset).Data.FunctionWorkforceSlots;
            var skillSlotCount = 0;
            FunctionForInfo.RelatedBuildingMode.ProductionSlotsBySkills.ForEach(delegate(KeyValuePair<PCCitizenSkill, int> sk) { skillSlotCount += sk.Value; });
            var productivityModifier = (d - skillSlotCount)* Defaults.ProductivityPerCitizen;
            var skillProductivity = 0;
            FunctionForInfo.RelatedBuildingMode.ProductionSlotsBySkills.ForEach(delegate (KeyValuePair<PCCitizenSkill, int> sk)
            {
                // The skill bonus array is indexed by the configured
                // SkillLevelToCheckWhenCalculatingProductionDailyEfficiency.
                skillProductivity += (((PCCitizenSkillAsset)sk.Key.Asset).Data.ProductivitySkilBonus[SkillLevelToCheckWhenCalculatingProductionDailyEfficiency] + Defaults.ProductivityPerCitizen) * sk.Value;
            });
            
            
            return GetDailyEfficiencyBasedOnProductionPoints(productivityModifier + skillProductivity) * producedResourcesForOneProductionCycle;
        }

        /// <summary>
        /// Reads Building.GetFunction() rather than FunctionForInfo, so the result does not depend
        /// on FunctionIndex.
        /// </summary>
        [MVVMBiding]
        public bool IsElectricityGeneratorBuilding => Building && Building.GetFunction().Type == PCDataBuildingsModesTuple.EFunctionType.Electricity;


        /// <summary>
        /// Empty unless the building generates electricity; the mode's Energy value is appended to
        /// an empty string to give its text form.
        /// </summary>
        [MVVMBiding]
        public string ElectricityGeneratedAmount
        {
            get
            {
                var returnValue = "";
                if (IsElectricityGeneratorBuilding)
                {
                    returnValue += ((PCBuildingModeAsset) Building.GetFunction().RelatedBuildingMode.Asset).Data
                        .Energy;
                }

                return returnValue;
            }
        }
        /// <summary>
        /// Upgrade cost wins when BuildingToUpgradeFrom is set; otherwise the building's materials,
        /// else the road's materials only while there is no road instance, else null.
        /// </summary>
        [MVVMBiding]
        public PCResourceSet ConstructionResourcesNeed
        {
            get
            {
                if (BuildingToUpgradeFrom)
                    return BuildingToUpgradeFrom.GetResourcesNeedForUpgrade(Building);

                PCResourceSet rs = null;
                if (Building != null)
                    rs = Building.GetConstructionMaterials();
                else if (Road != null && RoadInstance == null)
                    rs = Road.GetConstructionMaterials();

                return rs;
            }
        }

        [MVVMBiding]
        public string FunctionIncreaseStorageLimitDescription
        {
            get
            {
                return LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_FunctionIncreaseStorageLimitDescription
                    .GetTranslationFromId();
            }
        }

        /// <summary>
        /// False without a building or selected function; true when the selected function's mode
        /// has a StorageTier above 0.
        /// </summary>
        [MVVMBiding]
        public bool IncreasesGlobalStorageLimit
        {
            get
            {
                if (!Building)
                    return false;

                var functionForInfo = FunctionForInfo;
                
                return functionForInfo && ((PCBuildingModeAsset) functionForInfo.RelatedBuildingMode.Asset).Data.StorageTier > 0;
            }
        }

        [MVVMBiding]
        public bool IsSocialBuilding => Building != null && Building.Asset.Data.SocialBuilding;

        /// <summary>
        /// Index into each skill's ProductivitySkilBonus array used by the daily-rate calculation.
        /// </summary>
        [SerializeField] private int SkillLevelToCheckWhenCalculatingProductionDailyEfficiency = 1;


        /// <summary>
        /// Slots builds a new list on every read.
        /// </summary>
        [MVVMBiding]
        public bool ShowSlots => Building && Slots.Count > 0;

        /// <summary>
        /// One entry per skill with a positive slot count, plus a null-skill entry for the
        /// remaining unskilled slots including the traits modifier. Example: 6 workforce slots,
        /// skills {A: 2, B: 0}, modifier 1 gives [A: 2, null: 5]. Empty when not a workplace or the
        /// mode has no workforce slots.
        /// </summary>
        [MVVMBiding]
        public List<KeyValuePair<PCCitizenSkill, int>> Slots
        {
            get
            {
                var slots = new List<KeyValuePair<PCCitizenSkill, int>>();

                if (!IsWorkplace)
                    return slots;
                
                var bm = FunctionForInfo.RelatedBuildingMode;
                if (bm != null)
                {
                    // The unskilled modifier counts as 0 when the mode has no traits manager.
                    var unskilledBonus = bm.ModeTraitsManager ? bm.ModeTraitsManager.UnskilledWorkSlotsModifier : 0;
                    var slotTotal = ((PCBuildingModeAsset)bm.Asset).Data.FunctionWorkforceSlots;
                    // if there are no slots return what we have
                    if (slotTotal == 0)
                        return slots;

                    // get tags and add them to the list
                    var bmpt = bm.ProductionSlotsBySkills;

                    // With no skill demands every slot plus the modifier becomes a single
                    // null-skill entry, added only if the sum is positive.
                    if (bmpt.Count == 0)
                    {
                        slotTotal += unskilledBonus;

                        if (slotTotal > 0)
                            slots.Add(new KeyValuePair<PCCitizenSkill, int>(null, slotTotal));
                        
                        return slots;
                    }
                    
                    // Sums every skill entry, zero counts included, even though only positive ones
                    // are listed.
                    var totalSlots = 0;
                    foreach (var tag in bmpt)
                    {
                        totalSlots += tag.Value;
                        if (tag.Value > 0)
                            slots.Add(tag);
                    }
        
                    // add all other slots without any demand
                    var left = ((PCBuildingModeAsset)FunctionForInfo.RelatedBuildingMode.Asset).Data.FunctionWorkforceSlots - totalSlots;
                    
                    // A remainder of zero or less after the modifier adds no unskilled entry.
                    left += unskilledBonus;
                    if (left > 0)
                        slots.Add(new KeyValuePair<PCCitizenSkill, int>(null, left));
                }
                
                return slots;            
            }
        }
        
        // this part only concerns houses/residential building modes
        [MVVMBiding]
        public bool ShowShelterInfo => IsHoldingResidents || IsServiceBuilding;

        [MVVMBiding]
        public bool IsHoldingResidents => FunctionForInfo && FunctionForInfo.Type == PCDataBuildingsModesTuple.EFunctionType.Residency;

        /// <summary>
        /// Function capacity plus the building's Capacity trait modifier (0 without a traits
        /// manager): capacity 4 and modifier 2 give "6". Empty when no function is selected.
        /// </summary>
        [MVVMBiding]
        public string TotalResidentsString
        {
            get
            {
                var functionForInfo = FunctionForInfo;
                
                if (!functionForInfo)
                    return "";

                return "" + (functionForInfo.Capacity + (Building.BuildingTraitsManager ? Building.BuildingTraitsManager.GetIntModifier(EBuildingModifiers.Capacity) : 0));
            }
        }

        // this part only concerns gathering experience building modes
        [MVVMBiding]
        public bool IsExperienceGatheringType => FunctionForInfo && FunctionForInfo.Type == PCDataBuildingsModesTuple.EFunctionType.Experience;

        /// <summary>
        /// 0 unless the selected function gathers experience. When it consumes resources,
        /// TextbookExperience is the per-cycle amount; otherwise production points times
        /// ProductionToExperienceRatio times the mode modifier, with a modifier of 0 treated as 1,
        /// truncated to int: 40 points, ratio 0.5, modifier 0 gives 20 per cycle before daily
        /// conversion.
        /// </summary>
        public float ExperienceGatheredOnCycleFinish
        {
            get
            {
                var functionForInfo = FunctionForInfo;
                if (!IsExperienceGatheringType)
                    return 0;

                if (!UsedResourcesForProduction.IsNullOrEmpty())
                    return GetDailyOutputForProducedResourceInCycle(Defaults.Data.TextbookExperience);

                var modifier = ((PCBuildingModeAsset) functionForInfo.RelatedBuildingMode.Asset).Data.ExperienceProductionModifier == 0 ? 1.0f : ((PCBuildingModeAsset) functionForInfo.RelatedBuildingMode.Asset).Data.ExperienceProductionModifier;
                var producedResourcesForOneProductionCycle = (int)(functionForInfo.GetProductionPoints() * Defaults.ProductionToExperienceRatio * modifier);
                return GetDailyOutputForProducedResourceInCycle(producedResourcesForOneProductionCycle);
            }
            }
        /// <summary>
        /// The "0" format prints no decimals, rounding the value: 22.6 shows as "23".
        /// </summary>
        [MVVMBiding]
        public string ExperienceGatheredOnCycleFinishString => ExperienceGatheredOnCycleFinish.ToString("0");
    }
}
