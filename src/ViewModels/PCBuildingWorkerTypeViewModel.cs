/*
 * Presents one worker slot type of a building's workforce to the UI. That is either a
 * skill-specific slot set or, when the model carries no skill slots, the workforce as a whole. Set
 * subscribes to the slot set's count events and the workforce's preferred-tribe event, and each of
 * these only raises the model-view-changed event so bound properties are read again. Capacity,
 * eligible idle citizens and production figures are recomputed on every property read from the
 * model, the building's active function and the cluster citizen manager, with nothing cached.
 * AddWorker and RemoveWorker change one slot only after passing the same CanAddWorker and
 * CanRemoveWorker checks the UI binds to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using UnityEngine;
using Zenject;
using Random = UnityEngine.Random;
using PC.Citizens;
using PC.Traits;
using PC.Extensions;

namespace PC.ViewModels
{
    public class PCBuildingWorkerTypeViewModel : VM.MVVM.MVVMGenericDefaultViewModel<PCWorkerTypeData>
    {
        /// <summary>
        /// Idle citizens that could fill this slot right now, narrowed in four passes: allowed
        /// tribes, skill, unfinished experience, then preferred tribe. For example, five idle
        /// citizens where two lack the slot's skill and one of the rest is at max experience in an
        /// experience-gathering building leaves two. If a preferred tribe is set and only one of
        /// those two belongs to it, the result is one.
        /// </summary>
        private List<PCCitizen> AvailableCitizenForSlot
        {
            get
            {
                // The tribe filter applies only when the building's active function provides one;
                // otherwise every idle citizen of the cluster is a candidate.
                var citizenFilter = BuildingInstance?.ActiveFunction as IPCBuildingCitizenTribeFilterHandlerProvider;
                var availableCitizens = citizenFilter == null ? Model.ClusterCitizenManager.IdleCitizens :
                Model.ClusterCitizenManager.GetIdleCitizenOfTribes(citizenFilter.GetCitizenTribeFilterHandler().CitizenTribeFilter.GetAllowedTribes().ToList());
                // A citizen qualifies for a skill slot only if its tribe has that skill at level 1
                // or higher; having the skill entry at level 0 is not enough. Unskilled slots keep
                // the whole list.
                var skilled = SlotSkill != null ? availableCitizens.Where(citizen => citizen.Tribe.GetSkill(SlotSkill.GetId()) != null && citizen.Tribe.GetSkill(SlotSkill.GetId()).GetLevel() > 0).ToList() : availableCitizens;

                // Experience-gathering functions drop citizens whose tribe experience has already
                // reached its maximum, since they would have nothing left to gain.
                if (BuildingInstance?.ActiveFunction is IPCBuildingFunctionModuleExperienceGatheringHandlerProvider)
                {
                    skilled = skilled.Where(citizen => citizen.Tribe.TribeExperience.ExperienceValue < citizen.Tribe.TribeExperience.MaxExperienceValue).ToList();
                }

                // The preferred-tribe restriction comes last, so it narrows an already skill- and
                // tribe-filtered list and can empty it.
                return Workforce.PreferredTribe ? skilled.FindAll(c => c.Tribe == Workforce.PreferredTribe) : skilled;

            }
        }
        /// <summary>
        /// Binding must run before base.Set, because BindToWorkforce unsubscribes through Model,
        /// which at that point still holds the previous model.
        /// </summary>
        public override void Set(PCWorkerTypeData model)
        {
            BindToWorkforce(model);
            base.Set(model);
        }

        private void BindToWorkforce(PCWorkerTypeData model)
        {
            // Re-setting the same model returns early so its events are not subscribed a second
            // time.
            if(Model == model)
            {
                return;
            }

            // Unsubscribes from the old model even when the new one is null, so a cleared view
            // model stops reacting to the old workforce.
            UnbindFromWorkforce();

            if (model == null)
            {
                return;
            }

            // Workforces without skill slots only get the preferred-tribe subscription.
            if (model.WorkforceSkillSlots != null)
            {
                model.WorkforceSkillSlots.EventOpenedSlotsCountChanged += Refresh;
                model.WorkforceSkillSlots.EventSlotsCountChangedRefreshOnly += Refresh;
            }
            if(model.Workforce != null)
            {
                model.Workforce.EventNonSerializedPreferredTribeChanged += InvokeEventModelViewChanged;
            }
        }

        /// <summary>
        /// These overloads share one body; they exist so the method group matches the delegate
        /// signatures of the different events it is attached to.
        /// </summary>
        private void Refresh(PCCitizenWorkforce obj)
        {
            InvokeEventModelViewChanged();
        }

        private void Refresh(PCCitizenWorkforce arg1, PCCitizen arg2)
        {
            InvokeEventModelViewChanged();
        }

        private void Refresh(PCCitizenWorkforceSkillSlots obj)
        {
            InvokeEventModelViewChanged();
        }

        /// <summary>
        /// Relies on Model and the properties derived from it still pointing at the model that was
        /// bound, so callers must run it before Model is replaced.
        /// </summary>
        private void UnbindFromWorkforce()
        {
            if (Model == null)
            {
                return;
            }

            if (WorkforceSkillSlots != null)
            {
                WorkforceSkillSlots.EventOpenedSlotsCountChanged -= Refresh;
                WorkforceSkillSlots.EventSlotsCountChangedRefreshOnly -= Refresh;
            }

            if (Workforce != null)
            {
                Model.Workforce.EventNonSerializedPreferredTribeChanged -= InvokeEventModelViewChanged;
            }
        }

        /// <summary>
        /// Counts assigned citizens of this skill slot set, or the total workforce count when there
        /// is no skill slot set.
        /// </summary>
        [VM.MVVM.MVVMBiding]
        public int WorkerCount => WorkforceSkillSlots?.AssignedCitizens.Count ?? Workforce.GetTotalWorkforceCount();
        [VM.MVVM.MVVMBiding]
        public string CurrentWorkerCountString => WorkerCount.ToString();
        [VM.MVVM.MVVMBiding]
        public string MaxWorkerCountString => "/" + WorkerMaxCount.ToString();

        /// <summary>
        /// Capacity follows the same fallback as WorkerCount: the skill slot set's maximum, or the
        /// workforce's total slot count.
        /// </summary>
        [VM.MVVM.MVVMBiding]
        public int WorkerMaxCount => WorkforceSkillSlots?.MaxSlotsCount ?? Workforce.GetWorkforceSlots();
        [VM.MVVM.MVVMBiding]
        public PCCitizenWorkforce Workforce => Model.Workforce;
        [VM.MVVM.MVVMBiding]
        public PCCitizenWorkforceSkillSlots WorkforceSkillSlots => Model?.WorkforceSkillSlots;
        [VM.MVVM.MVVMBiding]
        public PCCitizenSkill SlotSkill => WorkforceSkillSlots?.Skill;
        [VM.MVVM.MVVMBiding]
        public PCClusterCitizenManager ClusterCitizenManager => Model.ClusterCitizenManager;

        [Inject] PCUICommonVisualDefinition CommonVisualDefinition;

        /// <summary>
        /// Unskilled slots fall back to the generic citizen icon from the injected visual
        /// definition.
        /// </summary>
        [VM.MVVM.MVVMBiding]
        public Sprite SkillIcon => SlotSkill ? SlotSkill.Asset.GetIcon : CommonVisualDefinition.CitizenIcon;
        [VM.MVVM.MVVMBiding]
        public string SkillSlotNameString
        {
            get
            {
                Dictionary<string, string> translations = new Dictionary<string, string>();
                // The SkillName placeholder is only filled for skill slots; the no-skill key is
                // translated without parameters.
                if(SlotSkill)
                {
                    translations.Add("SkillName", SlotSkill.Asset.GetLocalizedName());
                }
                return SlotSkill ? LocalizationStaticKeys.BUILDINGPANEL_Worker_SlotDescription_Skill.GetTranslationFromId(translations) : LocalizationStaticKeys.BUILDINGPANEL_Worker_SlotDescription_NoSkill.GetTranslationFromId();
            }
        }
        [VM.MVVM.MVVMBiding]
        public string SkillSlotWarningString
        {
            get
            {
                // No warning while a worker can still be added.
                if (CanAddWorker)
                {
                    return "";
                }

                Dictionary<string, string> translations = new Dictionary<string, string>();
                if (SlotSkill)
                {
                    translations.Add("SkillName", SlotSkill.Asset.GetLocalizedName());
                }

                // Picks the message by cause. With 3 of 3 filled the "slot full" text is used;
                // with 1 of 3 filled and no eligible idle citizen, the "no citizen" text is used.
                if (WorkerCount >= WorkerMaxCount)
                {
                    return SlotSkill ? LocalizationStaticKeys.BUILDINGPANEL_Worker_SlotWarning_Skill.GetTranslationFromId(translations) : LocalizationStaticKeys.BUILDINGPANEL_Worker_SlotWarning_NoSkill.GetTranslationFromId();
                }
                else
                {
                    return SlotSkill ? LocalizationStaticKeys.BUILDINGPANEL_Worker_SlotWarningNoCitizenWithSkill.GetTranslationFromId(translations) : LocalizationStaticKeys.BUILDINGPANEL_Worker_SlotWarningNoCitizen.GetTranslationFromId();
                }
            }
        }
        [VM.MVVM.MVVMBiding]
        public string WorkerCountString => $"{WorkerCount}/{WorkerMaxCount}";
        [VM.MVVM.MVVMBiding]
        public bool NoWorkers => WorkerCount <= 0;
        [VM.MVVM.MVVMBiding]
        public string TooltipHeader
        {
            get
            {
                Dictionary<string, string> translations = new Dictionary<string, string>();
                if (SlotSkill)
                {
                    translations.Add("SkillName", SlotSkill.Asset.GetLocalizedName());
                }

                return SlotSkill ? LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_SkilledWorkerSlot_Name.GetTranslationFromId(translations) : LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_UnskilledWorkerSlot_Name.GetTranslationFromId();
            }
        }
        [VM.MVVM.MVVMBiding]
        public string TooltipDescription
        {
            get
            {
                Dictionary<string, string> translations = new Dictionary<string, string>();
                if (SlotSkill)
                {
                    translations.Add("SkillName", SlotSkill.Asset.GetLocalizedName());
                }

                return SlotSkill ? LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_SkilledWorkerSlot_Description.GetTranslationFromId(translations) : LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_UnskilledWorkerSlot_Description.GetTranslationFromId();
            }
        }
        [VM.MVVM.MVVMBiding]
        public bool CanAddWorker
        {
            get
            {
                // The capacity check comes first, which also skips building the filtered citizen
                // list when the slot is full.
                if(WorkerCount >= WorkerMaxCount)
                {
                    return false;
                }

                return AvailableCitizenForSlot.Count > 0;
            }
        }
        [VM.MVVM.MVVMBiding]
        public bool CanRemoveWorker => WorkerCount > 0;

        [VM.MVVM.MVVMBiding]
        public bool AnyWorkers => WorkerCount > 0;
        [VM.MVVM.MVVMBiding]
        public Color SkillSlotColor
        {
            get
            {
                if (!AnyWorkers)
                {
                    // Both colors share the same RGB; only alpha changes, dimming the slot to 0.4
                    // when it has no workers.
                    return new Color(0.949019669f, 0.937255025f, 0.913725556f, 0.4f);
                }
                return new Color(0.949019669f, 0.937255025f, 0.913725556f, 1f);
            }
        }
        [VM.MVVM.MVVMBiding]
        public List<PCProductionEfficiencyResourcesModel> DailyProductResources
        {
            get
            {
                List<PCProductionEfficiencyResourcesModel> TEMP_PRODUCTION_OBJECT = new List<PCProductionEfficiencyResourcesModel>();
                // Non-production functions have no potential products, so the list is empty.
                if (!CurrentProducts)
                {
                    return TEMP_PRODUCTION_OBJECT;
                }

                foreach (var resource in CurrentProducts.ValueByResource.Keys)
                {
                    // One entry per potential product with the yield of a single extra worker: the
                    // unskilled figure for unskilled slots, the skilled figure with 1 as the last
                    // argument otherwise.
                    TEMP_PRODUCTION_OBJECT.Add(
                        new PCProductionEfficiencyResourcesModel()
                        {
                            Resource = resource,
                            Efficiency = Workforce.CurrentFunction is PCBuildingFunctionResourceProduction production
                            ? (SlotSkill == null ? production.GetResourceProductionModule().GetDailyProductionOutcomeForSingleUnskilledWorker(resource.GetId()) : production.GetResourceProductionModule().GetDailyProductionOutcomeForSingleSkilledWorker(resource.GetId(), SlotSkill, 1))
                            : 0
                        }
                    );
                }

                return TEMP_PRODUCTION_OBJECT;
            }
        }

        [VM.MVVM.MVVMBiding]
        public List<PCProductionEfficiencyResourcesModel> LevelOneDailyProductResources
        {
            get
            {
                List<PCProductionEfficiencyResourcesModel> TEMP_PRODUCTION_OBJECT = new List<PCProductionEfficiencyResourcesModel>();
                // Bonus lists exist only for skill slots; unskilled slots get an empty list.
                if (!CurrentProducts || SlotSkill == null)
                {
                    return TEMP_PRODUCTION_OBJECT;
                }

                foreach (var resource in CurrentProducts.ValueByResource.Keys)
                {
                    // Same per-product loop as above, but it uses the skilled-worker bonus with 1
                    // as the last argument.
                    TEMP_PRODUCTION_OBJECT.Add(
                        new PCProductionEfficiencyResourcesModel()
                        {
                            Resource = resource,
                            Efficiency = Workforce.CurrentFunction is PCBuildingFunctionResourceProduction production
                            ? production.GetResourceProductionModule().GetDailyProductionOutcomeBonusForSingleSKilledWorker(resource.GetId(), SlotSkill, 1)
                            : 0
                        }
                    );
                }

                return TEMP_PRODUCTION_OBJECT;
            }
        }

        [VM.MVVM.MVVMBiding]
        public List<PCProductionEfficiencyResourcesModel> LevelTwoDailyProductResources
        {
            get
            {
                List<PCProductionEfficiencyResourcesModel> TEMP_PRODUCTION_OBJECT = new List<PCProductionEfficiencyResourcesModel>();
                if (!CurrentProducts || SlotSkill == null)
                {
                    return TEMP_PRODUCTION_OBJECT;
                }

                foreach (var resource in CurrentProducts.ValueByResource.Keys)
                {
                    // Identical to the previous list except that 2 is passed as the last argument.
                    TEMP_PRODUCTION_OBJECT.Add(
                        new PCProductionEfficiencyResourcesModel()
                        {
                            Resource = resource,
                            Efficiency = Workforce.CurrentFunction is PCBuildingFunctionResourceProduction production
                            ? production.GetResourceProductionModule().GetDailyProductionOutcomeBonusForSingleSKilledWorker(resource.GetId(), SlotSkill, 2)
                            : 0
                        }
                    );
                }

                return TEMP_PRODUCTION_OBJECT;
            }
        }

        [VM.MVVM.MVVMBiding]
        public List<PCProductionEfficiencyResourcesModel> LevelThreeDailyProductResources
        {
            get
            {
                List<PCProductionEfficiencyResourcesModel> TEMP_PRODUCTION_OBJECT = new List<PCProductionEfficiencyResourcesModel>();
                if (!CurrentProducts || SlotSkill == null)
                {
                    return TEMP_PRODUCTION_OBJECT;
                }

                foreach (var resource in CurrentProducts.ValueByResource.Keys)
                {
                    // Identical to the previous list except that 3 is passed as the last argument.
                    TEMP_PRODUCTION_OBJECT.Add(
                        new PCProductionEfficiencyResourcesModel()
                        {
                            Resource = resource,
                            Efficiency = Workforce.CurrentFunction is PCBuildingFunctionResourceProduction production
                            ? production.GetResourceProductionModule().GetDailyProductionOutcomeBonusForSingleSKilledWorker(resource.GetId(), SlotSkill, 3)
                            : 0
                        }
                    );
                }

                return TEMP_PRODUCTION_OBJECT;
            }
        }

        [VM.MVVM.MVVMBiding]
        public List<PCProductionEfficiencyResourcesModel> DailyProductResourcesDecrease
        {
            get
            {
                // Each read of the source property builds new model objects, so negating them here
                // leaves other bindings' values untouched.
                var resources = DailyProductResources;
                foreach (var resource in resources)
                {
                    resource.Efficiency = resource.Efficiency * -1f;
                }
                return resources;
            }
        }

        [VM.MVVM.MVVMBiding]
        public List<PCProductionEfficiencyResourcesModel> LevelOneDailyProductResourcesDecrease
        {
            get
            {
                // Same negation, applied to the list built with argument 1.
                var resources = LevelOneDailyProductResources;
                foreach (var resource in resources)
                {
                    resource.Efficiency = resource.Efficiency * -1f;
                }
                return resources;
            }
        }

        [VM.MVVM.MVVMBiding]
        public List<PCProductionEfficiencyResourcesModel> LevelTwoDailyProductResourcesDecrease
        {
            get
            {
                // Same negation, applied to the list built with argument 2.
                var resources = LevelTwoDailyProductResources;
                foreach (var resource in resources)
                {
                    resource.Efficiency = resource.Efficiency * -1f;
                }
                return resources;
            }
        }

        [VM.MVVM.MVVMBiding]
        public List<PCProductionEfficiencyResourcesModel> LevelThreeDailyProductResourcesDecrease
        {
            get
            {
                // Same negation, applied to the list built with argument 3.
                var resources = LevelThreeDailyProductResources;
                foreach (var resource in resources)
                {
                    resource.Efficiency = resource.Efficiency * -1f;
                }
                return resources;
            }
        }

        /// <summary>
        /// Null unless the workforce's current function is resource production; the product lists
        /// above test this with Unity-style truthiness.
        /// </summary>
        private PCResourceSet CurrentProducts => Workforce.CurrentFunction is PCBuildingFunctionResourceProduction production ? production.GetResourceProductionModule().GetPotentialProducts : null;

        private float DailyCyclesIncrease
        {
            get
            {
                // Returns 0 when there are no products to show or the function is not resource
                // production, so both cycle strings read "0.00".
                if (DailyProductResources.IsNullOrEmpty() || !(Workforce.CurrentFunction is PCBuildingFunctionResourceProduction production))
                {
                    return 0;
                }
                return SlotSkill == null ? production.GetResourceProductionModule().GetDailyEfficiencyForSingleUnskilledWorker()
                     : production.GetResourceProductionModule().GetDailyEfficiencyForSingleSkilledWorker(SlotSkill, 1);
            }
        }

        /// <summary>
        /// Formatted with two decimals; for example, 1.5 becomes "1.50" and the decrease string
        /// shows "-1.50".
        /// </summary>
        [VM.MVVM.MVVMBiding]
        public string DailyCyclesIncreaseString => DailyCyclesIncrease.ToString("F2");

        [VM.MVVM.MVVMBiding]
        public string DailyCyclesDecreaseString => (DailyCyclesIncrease * -1).ToString("F2");

        [VM.MVVM.MVVMBiding]
        public bool IsResourceProductionWorkslot => Workforce.CurrentFunction is PCBuildingFunctionResourceProduction;

        [VM.MVVM.MVVMBiding]
        public bool IsNotResourceProductionWorkslot => !IsResourceProductionWorkslot;

        [VM.MVVM.MVVMBiding]
        public bool IsSkillSlot => SlotSkill != null;

        [VM.MVVM.MVVMBiding]
        public List<PCTraitInstance> ModifyUnskilledWorkSlotsTraits
        {
            get
            {
                // Only unskilled slots with a resolvable building list traits; any other case
                // yields an empty list rather than null.
                if(IsSkillSlot || Model == null || BuildingInstance == null)
                {
                    return new List<PCTraitInstance>();
                }

                // Keeps only the traits of type PCTraitInstanceModifyUnskilledWorkSlots among
                // those influencing the building.
                return BuildingInstance.BuildingInstanceTraitsManager.InfluencedByTraits(true).FindAll(t => t is PCTraitInstanceModifyUnskilledWorkSlots);
            }
        }

        /// <summary>
        /// Null when the workforce's provider is not a building, which disables the tribe filter
        /// and the experience rule above.
        /// </summary>
        private PCBuildingInstance BuildingInstance => Workforce.GetWorkforceProvider() as PCBuildingInstance;

        public void AddWorker()
        {
            if (CanAddWorker)
            {
                // Only skill slot sets are opened here; with no skill slot set the call does
                // nothing even when CanAddWorker is true.
                WorkforceSkillSlots?.OpenSlot();
            }
        }

        public void RemoveWorker()
        {
            if (CanRemoveWorker)
            {
                // Closes exactly one slot of the skill slot set, and only when at least one worker
                // is assigned.
                WorkforceSkillSlots?.CloseSlots(1);
            }
        }

        /// <summary>
        /// Unbinding has to precede clearing Model, since UnbindFromWorkforce returns early once
        /// Model is null.
        /// </summary>
        void OnDisable()
        {
            UnbindFromWorkforce();
            Model = null;
        }
    }
}
