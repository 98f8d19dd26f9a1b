/*
 * View model for one worker slot of a building, bound to UI through MVVMBiding properties. It
 * reports whether the slot is filled or skilled, whether the citizen is at work, resting, on the
 * way, injured or hospitalized, and supplies icons, colors, efficiency figures and localized
 * tooltip text. Set replaces the model and subscribes to the citizen's movement and state events,
 * the workplace's production events, selection changes and schedule phase changes. Each handler
 * recomputes the cached IsActuallyWorking flag or just calls Refresh, which raises the
 * model-changed event so the bindings re-read. Hovering marks the slot's citizen as the citizen
 * manager's highlighted slot unless the view is bound to a tooltip.
 */
using System.Linq;
using PC.Citizens;
using PC.Extensions;
using PC.Positions;
using PC.TerrainGrid;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
    public class PCBuildingWorkerEfficiencyViewModel :
        MVVMGenericDefaultViewModel<PCBuildingWorkerEfficiencyData>, IPointerEnterHandler, IPointerExitHandler
    {
        [Inject]
        private PCCitizenManager CitizenManager;

        [Inject]
        private PCDefaults Defaults;

        [Inject]
        private PCCitizenScheduleManager ScheduleManager;

        [Inject]
        private PCTerrainGridSelectionManager SelectionManager;

        [SerializeField]
        private Sprite SkillLevelOneIcon;

        [SerializeField]
        private Sprite SkillLevelTwoIcon;

        [SerializeField]
        private Sprite SkillLevelThreeIcon;

        /// <summary>
        /// When true, pointer enter and exit return at once, so neither the UnityEvents nor the
        /// citizen highlight are touched.
        /// </summary>
        [SerializeField]
        public bool IsViewModelBoundToTooltip;

        /// <summary>
        /// Cleared at the start of every CheckIfActuallyWorking and in Set; set true only when the
        /// workplace's active function is a resource warehouse.
        /// </summary>
        private bool IsNotProductionBuilding;

        [SerializeField]
        public UnityEvent EventPointerEnter;

        [SerializeField]
        public UnityEvent EventPointerExit;

        /// <summary>
        /// Null for an unskilled slot.
        /// </summary>
        [MVVMBiding]
        public Sprite Icon => Model.Skill ? Model.Skill.Asset.GetIcon : null;

        [MVVMBiding]
        public PCBuildingWorkerEfficiencyViewModel EfficiencyViewModel => this;

        private PCCitizenWorkforceSkillSlots SkillSlot => Model.SkillSlots;

        /// <summary>
        /// Rounded to one decimal, e.g. 2.36 becomes "2.4".
        /// </summary>
        [MVVMBiding]
        public string WorkerDailyEfficiencyString => WorkerDailyEfficiency.ToString("0.0");

        /// <summary>
        /// Uses only the first potential product. The citizen's production points plus the slot's
        /// skill bonus are passed as the efficiency. Buildings without a production module, and
        /// empty slots, report 0.
        /// </summary>
        private float WorkerDailyEfficiency
        {
            get
            {
                if (!Model.BuildingResourceProductionModule || !Citizen) return 0;
                // With no potential products the id is null and is still passed on to the
                // production module.
                var product = Model.BuildingResourceProductionModule.GetPotentialProducts.ValueByResource.Keys
                    .FirstOrDefault()?.GetId();
                return Model.BuildingResourceProductionModule.GetDailyProductionOutcomeBasedOnSpecificEfficiency(
                    product,
                    Citizen.CalculateProductionPoints() + SkillBonus);
            }
        }

        /// <summary>
        /// The citizen's tribe skill that matches the slot's skill, or null if the tribe lacks it.
        /// It dereferences Citizen, so callers check for a citizen first.
        /// </summary>
        private PCCitizenSkillInstance tribeSkill => Citizen.Tribe.GetSkills()
            .FirstOrDefault(s =>
                s.GetSkill() == SkillSlot.Skill);

        /// <summary>
        /// The slot computes the bonus for this specific citizen.
        /// </summary>
        private int SkillBonus => SkillSlot.GetCitizenSkillBonus(Citizen);

        [MVVMBiding]
        public bool CitizenInSlot => Model.Citizen != null;

        [MVVMBiding]
        public bool IsSkillSlot => Model.Skill != null;

        [MVVMBiding]
        public bool IsSkillSlotWithCitizenInSlot => IsSkillSlot && CitizenInSlot;

        /// <summary>
        /// True for an empty slot or for a citizen at the workplace; false for a citizen who is
        /// away.
        /// </summary>
        [MVVMBiding]
        public bool ShowCitizenIcon => Model.Citizen == null || CitizenWorking;

        [MVVMBiding]
        public bool CitizenWorking => Model.Citizen != null && Model.Citizen.IsInWorkplace();

        /// <summary>
        /// One of three splits of "away during work time": not injured and not hospitalized here,
        /// injured below, healing or isolated further below.
        /// </summary>
        [MVVMBiding]
        public bool CitizenOnWayToWork => CitizenNotInWorkButShouldBe &&
                                          !Model.Citizen.IsInjured &&
                                          !Model.Citizen.CitizenDiseaseManager.IsHospitalized();

        /// <summary>
        /// For a citizen away from the workplace, Phase_Rest and Phase_Leisure count as off time.
        /// During an emergency shift only Phase_Leisure does. For example, an emergency shift
        /// during Phase_Rest gives false here and true for CitizenNotInWorkButShouldBe.
        /// </summary>
        [MVVMBiding]
        public bool CitizenResting
        {
            get
            {
                var citizen = Model.Citizen;
                if (!citizen) return false;
                if (citizen.IsInWorkplace()) return false;

                var workplace = citizen.Workplace;
                if (!workplace)
                    return ScheduleManager.Phase == "Phase_Rest" || ScheduleManager.Phase == "Phase_Leisure";

                if (!workplace.IsEmergencyShiftActive)
                    return ScheduleManager.Phase == "Phase_Rest" || ScheduleManager.Phase == "Phase_Leisure";
                return ScheduleManager.Phase == "Phase_Leisure";
            }
        }

        /// <summary>
        /// IsActuallyWorking is cached, so the glow changes only after Set or one of the subscribed
        /// events recomputes it, not on a phase change alone.
        /// </summary>
        [MVVMBiding]
        public bool ShowWorkingGlow =>
            Model.Citizen != null && IsActuallyWorking && CitizenInSlot && ShowCitizenIcon && !CitizenResting && !CitizenOnWayToWork;


        /// <summary>
        /// Exact complement of CitizenResting for a citizen away from the workplace, using the same
        /// phase rules. Both are false for an empty slot or a citizen at the workplace.
        /// </summary>
        [MVVMBiding]
        public bool CitizenNotInWorkButShouldBe
        {
            get
            {
                var citizen = Model.Citizen;
                if (!citizen) return false;
                if (citizen.IsInWorkplace()) return false;

                var workplace = citizen.Workplace;
                if (!workplace)
                    return ScheduleManager.Phase != "Phase_Rest" && ScheduleManager.Phase != "Phase_Leisure";

                if (!workplace.IsEmergencyShiftActive)
                    return ScheduleManager.Phase != "Phase_Rest" && ScheduleManager.Phase != "Phase_Leisure";
                return ScheduleManager.Phase != "Phase_Leisure";
            }
        }

        /// <summary>
        /// Once the disease manager reports healing or isolation, this turns false and
        /// CitizenNotInWorkAndHospitalized takes over, so the two never hold together.
        /// </summary>
        [MVVMBiding]
        public bool CitizenNotInWorkAndInjured => CitizenNotInWorkButShouldBe &&
                                                  Model.Citizen.IsInjured &&
                                                  !Model.Citizen.CitizenDiseaseManager.IsHealingOrIsolated();


        [MVVMBiding]
        public bool CitizenNotInWorkAndHospitalized => CitizenNotInWorkButShouldBe &&
                                                       Model.Citizen.CitizenDiseaseManager.IsHealingOrIsolated();

        /// <summary>
        /// True when ResidenceStructure resolves to an object.
        /// </summary>
        [MVVMBiding]
        public bool AnyLivingPlace => ResidenceStructure;

        /// <summary>
        /// Empty without a residence; otherwise the BuildingName placeholder is filled with the
        /// translated structure name.
        /// </summary>
        [MVVMBiding]
        public string LivingPlaceLabel => !AnyLivingPlace
            ? ""
            : global::LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_LivingPlaceLabel.GetTranslationFromId(new()
            {
                {"BuildingName", ResidenceStructure.GetNameKey().GetTranslationFromId()}
            });

        /// <summary>
        /// Walks citizen, residence, the residence's root function building and its structure
        /// instance, and returns null at the first missing link.
        /// </summary>
        [MVVMBiding]
        public PCStructureInstance ResidenceStructure
        {
            get
            {
                if (!Model.Citizen) return null;
                var residence = Model.Citizen.Residence;
                if (!residence) return null;
                var residenceBuilding = residence.RootFunction.BuildingInstance;
                if (!residenceBuilding) return null;
                return residenceBuilding.ProvideStructureInstance;
            }
        }

        private PCCitizen Citizen => Model.Citizen;

        /// <summary>
        /// Every event handler ends here; raising the model-changed event is what makes the bound
        /// properties be read again.
        /// </summary>
        public void Refresh()
        {
            InvokeEventModelViewChanged();
        }

        #region PopoverStuff

        [MVVMBiding]
        public string WorkerWorkpostTooltipHeader
        {
            get
            {
                var d = new System.Collections.Generic.Dictionary<string, string>();
                // An empty slot gets an empty header; otherwise the TribeName placeholder is
                // filled.
                if (!CitizenInSlot)
                    return "";
                var tribeName = Citizen.Tribe.GetNameKey().GetTranslationFromId();
                d.Add("TribeName", tribeName);
                return global::LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_WorkpostWorkerTooltipHeader
                    .GetTranslationFromId(d);
            }
        }

        [MVVMBiding]
        public string WorkerWorkpostTooltipDescription
        {
            get
            {
                var d = new System.Collections.Generic.Dictionary<string, string>();
                // Picks one of three texts: empty slot, unskilled slot, or skilled slot with the
                // tribe skill's name and level. The skilled branch expects the tribe to own the
                // slot's skill.
                if (!CitizenInSlot)
                    return global::LocalizationStaticKeys
                        .TOOLTIPDESCRIPTIONS_WorkpostEmptyWorkerTooltipDescription.GetTranslationFromId();
                if (!IsSkillSlot)
                    return global::LocalizationStaticKeys
                        .TOOLTIPDESCRIPTIONS_WorkpostUnskilledWorkerTooltipDescription.GetTranslationFromId();

                d.Add("SkillName", tribeSkill.GetSkill().Asset.GetLocalizedName());
                d.Add("SkillLevel", tribeSkill.GetLevel().ToString());
                return global::LocalizationStaticKeys
                    .TOOLTIPDESCRIPTIONS_WorkpostSkilledWorkerTooltipDescription.GetTranslationFromId(d);
            }
        }

        /// <summary>
        /// For example, ProductivityPerCitizen 100 and a bonus of 20 give (100 + 20) / 100 = 1.2.
        /// </summary>
        [MVVMBiding]
        public float Efficiency => (Defaults.ProductivityPerCitizen + Bonus) / 100f;

        /// <summary>
        /// The tribe's bonus for the slot's skill; 0 when the slot has no skill or no citizen.
        /// </summary>
        private float Bonus => !Model.Skill
            ? 0
            : Model.Citizen
                ? Model.Citizen.Tribe.GetSkill(Model.Skill.GetId()).GetBonus()
                : 0;

        [MVVMBiding]
        public Color Color => Model.Citizen ? Model.Citizen.Tribe.MainColor : Color.black;

        [MVVMBiding]
        public float ActualEfficiency => 1;

        #endregion

        /// <summary>
        /// Written by CheckIfActuallyWorking; the setter is public, so outside code can also change
        /// it.
        /// </summary>
        [MVVMBiding] public bool IsActuallyWorking { get; set; }

        [MVVMBiding]
        public Sprite SkillLevelIcon
        {
            get
            {
                // Levels other than 1 to 3, unskilled slots and empty ones give no icon.
                if (IsSkillSlotWithCitizenInSlot)
                    switch (tribeSkill.GetLevel())
                    {
                        case 1:
                            return SkillLevelOneIcon;
                        case 2:
                            return SkillLevelTwoIcon;
                        case 3:
                            return SkillLevelThreeIcon;
                    }

                return null;
            }
        }

        [MVVMBiding]
        public Sprite TribeIcon => !Citizen ? null : Citizen.Tribe.EmblemIcon;

        /// <summary>
        /// Lets TryUnhover fire the exit event and release the highlight only after a matching
        /// enter.
        /// </summary>
        public bool ThisViewIsHovered { get; set; }

        /// <summary>
        /// Unbinding must run before base.Set, while Model still holds the previous citizen,
        /// otherwise the old handlers cannot be found. The working flag is recomputed before
        /// binding, and the phase handler is removed first so repeated Set calls leave a single
        /// subscription.
        /// </summary>
        public override void Set(PCBuildingWorkerEfficiencyData model)
        {
            UnbindFromCitizenAndProductionEvents();
            base.Set(model);
            IsNotProductionBuilding = false;
            CheckIfActuallyWorking();
            BindToCitizenAndProductionEvents();
            ScheduleManager.EventPhase -= OnPhaseChange;
            ScheduleManager.EventPhase += OnPhaseChange;
        }

        /// <summary>
        /// Every subscription is removed before it is added, so repeated binding never stacks
        /// handlers. Position and state events are bound only when the citizen has a
        /// PositionManager.
        /// </summary>
        private void BindToCitizenAndProductionEvents()
        {
            if (!Citizen) return;
            if (Citizen.PositionManager)
            {
                Citizen.PositionManager.PositionChangeCommand.EventCompleted -= CheckWorkingStateAndRefresh;
                Citizen.PositionManager.PositionChangeCommand.EventCompleted += CheckWorkingStateAndRefresh;

                Citizen.PositionManager.PositionChangeCommand.EventStarted -= CheckWorkingStateAndRefresh;
                Citizen.PositionManager.PositionChangeCommand.EventStarted += CheckWorkingStateAndRefresh;

                Citizen.EventNonSerializedCitizenStateChanged -= CheckWorkingStateAndRefresh;
                Citizen.EventNonSerializedCitizenStateChanged += CheckWorkingStateAndRefresh;
            }

            PCCitizenWorkforce workforce = null;

            // The provider of the current workforce takes precedence over the workplace's own
            // provider.
            workforce = Citizen.GetCurrentWorkforce();

            var provider = Citizen.Workplace
                ? Citizen.Workplace.GetWorkforceProvider()
                : null;
            if (workforce != null) provider = workforce.GetWorkforceProvider();
            // Any building provider gets the selection subscription; production events are bound
            // only when its active function is a production provider.
            if (provider != null)
                if (provider is PCBuildingInstance building)
                {
                    if (SelectionManager)
                    {
                        SelectionManager.OnNewSelection -= OnSelectionCheckWorkingState;
                        SelectionManager.OnNewSelection += OnSelectionCheckWorkingState;
                    }

                    if (building.ActiveFunction is IPCBuildingFunctionModuleProductionProvider producer)
                    {
                        producer.GetProductionSubmodule().EventProductionProgressUpdated -=
                            CheckWorkingStateAndRefresh;
                        producer.GetProductionSubmodule().EventProductionProgressUpdated +=
                            CheckWorkingStateAndRefresh;

                        producer.GetProductionSubmodule().EventFinishedProductionCycle -=
                            CheckWorkingStateAndRefresh;
                        producer.GetProductionSubmodule().EventFinishedProductionCycle +=
                            CheckWorkingStateAndRefresh;

                        producer.GetProductionSubmodule().GetProductionCycle().EventNonSerializedCycleRunned -=
                            CheckWorkingStateAndRefresh;
                        producer.GetProductionSubmodule().GetProductionCycle().EventNonSerializedCycleRunned +=
                            CheckWorkingStateAndRefresh;
                    }
                }
        }

        /// <summary>
        /// Removes what BindToCitizenAndProductionEvents added for the slot's current citizen, so a
        /// reused or destroyed view is no longer refreshed by that citizen's events.
        /// </summary>
        private void UnbindFromCitizenAndProductionEvents()
        {
            // Guarded on Model because Set calls this before any model exists on first use.
            if (Model == null || !Citizen) return;
            if (Citizen.PositionManager)
            {
                Citizen.PositionManager.PositionChangeCommand.EventCompleted -= CheckWorkingStateAndRefresh;
                Citizen.PositionManager.PositionChangeCommand.EventStarted -= CheckWorkingStateAndRefresh;
                Citizen.EventNonSerializedCitizenStateChanged -= CheckWorkingStateAndRefresh;
            }

            if (SelectionManager)
                SelectionManager.OnNewSelection -= OnSelectionCheckWorkingState;

            // Resolves the provider the same way as BindToCitizenAndProductionEvents, from the
            // citizen's current workforce and workplace.
            var workforce = Citizen.GetCurrentWorkforce();
            var provider = Citizen.Workplace
                ? Citizen.Workplace.GetWorkforceProvider()
                : null;
            if (workforce != null) provider = workforce.GetWorkforceProvider();
            if (provider is PCBuildingInstance building &&
                building.ActiveFunction is IPCBuildingFunctionModuleProductionProvider producer)
            {
                producer.GetProductionSubmodule().EventProductionProgressUpdated -= CheckWorkingStateAndRefresh;
                producer.GetProductionSubmodule().EventFinishedProductionCycle -= CheckWorkingStateAndRefresh;
                producer.GetProductionSubmodule().GetProductionCycle().EventNonSerializedCycleRunned -=
                    CheckWorkingStateAndRefresh;
            }
        }

        private void OnSelectionCheckWorkingState()
        {
            CheckIfActuallyWorking();
            Refresh();
        }

        /// <summary>
        /// The overloads adapt each event's signature to the parameterless version.
        /// </summary>
        private void CheckWorkingStateAndRefresh(PCBuildingFunctionModuleProductionSubmodule productionSubmodule)
        {
            CheckWorkingStateAndRefresh();
        }

        private void CheckWorkingStateAndRefresh(PCProductionCycle productionCycle)
        {
            CheckWorkingStateAndRefresh();
        }

        private void CheckWorkingStateAndRefresh(PCAbstractPositionChangeCommand a)
        {
            CheckWorkingStateAndRefresh();
        }

        private void CheckWorkingStateAndRefresh()
        {
            CheckIfActuallyWorking();
            Refresh();
        }

        /// <summary>
        /// The flag is true only for a non-idle citizen at the workplace whose work is either
        /// movement-based or backed by a visible, running production cycle. In every other case it
        /// ends false.
        /// </summary>
        public void CheckIfActuallyWorking()
        {
            IsNotProductionBuilding = false;
            if (Citizen && !Citizen.IsIdle())
                if (Citizen.IsInWorkplace())
                {
                    var citizenWorkforce = Citizen.GetCurrentWorkforce();
                    var resultFromPositionManagerBased = false;


                    var provider = Citizen.Workplace.GetWorkforceProvider();
                    // As in binding, the current workforce's provider overrides the workplace's.
                    if (citizenWorkforce)
                        provider = citizenWorkforce.GetWorkforceProvider();
                    PCProductionCycle cycle = null;
                    if (provider != null)
                    {
                        // The cycle is looked up in order: the provider itself as a production
                        // client, then the building's active function as client, production
                        // provider, warehouse or scavenge.
                        if (provider is IProductionClient client)
                        {
                            cycle = client.GetProductionCycle();
                        }
                        else if (provider is PCBuildingInstance building)
                        {
                            if (building.ActiveFunction is IProductionClient producerClient)
                            {
                                cycle = producerClient.GetProductionCycle();
                            }
                            else if (building.ActiveFunction is IPCBuildingFunctionModuleProductionProvider producer)
                            {
                                cycle = producer.GetProductionSubmodule().GetProductionCycle();
                            }
                            else if (building.ActiveFunction is PCBuildingFunctionResourceWarehouse)
                            {
                                // A warehouse worker counts as working only while a position
                                // change command with an order is running.
                                IsNotProductionBuilding = true;
                                if (Citizen.PositionManager.PositionChangeCommand &&
                                    Citizen.PositionManager.PositionChangeCommand.IsRunning &&
                                    Citizen.PositionManager.PositionChangeCommand.Order)
                                    resultFromPositionManagerBased = true;
                            }
                            else if (building.ActiveFunction is PCBuildingFunctionScavenge)
                            {
                                // A scavenge worker at the workplace counts as working without any
                                // further check.
                                resultFromPositionManagerBased = true;
                            }
                        }
                    }

                    if (resultFromPositionManagerBased)
                    {
                        IsActuallyWorking = true;
                        return;
                    }

                    // A running cycle whose progress is hidden does not count as work.
                    if (cycle && !cycle.IsProgressHidden() && cycle.IsRunning())
                    {
                        IsActuallyWorking = true;
                        return;
                    }
                }

            IsActuallyWorking = false;
        }

        [MVVMBiding]
        public Color SlotColor
        {
            get
            {
                // A dark tone for an empty slot, grey for a citizen away from the workplace, and
                // white for a citizen at it.
                if (!Model.Citizen) return new Color(49f / 255f, 54f / 255f, 65f / 255f);
                if (!CitizenWorking)
                    return new Color(138f / 255f, 140f / 255f, 143f / 255f);
                return new Color(1, 1, 1, 1);
            }
        }

        /// <summary>
        /// Only refreshes; the phase-based properties are recomputed on read, but IsActuallyWorking
        /// is not.
        /// </summary>
        private void OnPhaseChange(string phase)
        {
            Refresh();
        }

        /// <summary>
        /// Releases any hover so the highlight does not outlive the view. Only the phase
        /// subscription is dropped here; Set adds it back, and the citizen and production handlers
        /// stay until the next Set or OnDestroy.
        /// </summary>
        private void OnDisable()
        {
            TryUnhover();
            ScheduleManager.EventPhase -= OnPhaseChange;
        }

        private void OnDestroy()
        {
            UnbindFromCitizenAndProductionEvents();
        }

        /// <summary>
        /// Takes the highlight only when no citizen holds it already, so an earlier hover keeps it.
        /// </summary>
        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            if (IsViewModelBoundToTooltip) return;
            EventPointerEnter?.Invoke();

            ThisViewIsHovered = true;
            if (CitizenManager && Citizen && !CitizenManager.HighlightedCitizenSlot)
                CitizenManager.HighlightedCitizenSlot = Citizen;
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            TryUnhover();
        }

        /// <summary>
        /// Clears the highlight only if it still points at this slot's citizen, so another view's
        /// highlight is left alone.
        /// </summary>
        private void TryUnhover()
        {
            if (IsViewModelBoundToTooltip) return;
            if (ThisViewIsHovered)
            {
                EventPointerExit?.Invoke();

                ThisViewIsHovered = false;
                if (CitizenManager && CitizenManager.HighlightedCitizenSlot && Citizen &&
                    Citizen == CitizenManager.HighlightedCitizenSlot)
                    CitizenManager.HighlightedCitizenSlot = null;
            }
        }
    }
}
