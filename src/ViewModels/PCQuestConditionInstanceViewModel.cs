/*
 * Presents one quest condition instance to bound UI: texts, colors, icons, progress, days left,
 * and buttons that lead to the tech tree, the law tree, building placement or map locations. Set
 * stores the model, decides whether progress may exceed the required value, can hook
 * CheckForChangesAndRefresh to the time manager's milestone ticks, and looks up this condition's
 * registered map locations before notifying the view. CheckForChangesAndRefresh holds a fulfilled
 * flag and a progress value, which back the properties with "Cached" in their names. The button
 * handlers find the matching perk, law or location object and pass it on through UnityEvents or
 * the grid controller.
 */
using System;
using PC.Quests;
using PC.ContentLock;
using PC.Conditions;
using System.Linq;
using UnityEngine;
using Zenject;
using VM.MVVM;
using UnityEngine.UI;
using PC.TechTree;
using PC.Laws;
using TMPro;
using System.Text;
using PC.TerrainGrid;
using UnityEngine.Events;
using PC.Extensions;
using System.Collections.Generic;

namespace PC.ViewModels {
	public class PCQuestConditionInstanceViewModel : MVVMGenericDefaultViewModel<PCQuestConditionInstance> {
		/// <summary>
		/// Lazy binding; the time manager is reached through Value only when a listener is added or
		/// removed.
		/// </summary>
		[Inject] LazyInject<PCTimeManager> TimeManager = null;

		[Inject] PCQuestManager QuestManager;
        /// <summary>
        /// Optional binding; OnShowConditionLocationButton does nothing at all when it is null.
        /// </summary>
        [InjectOptional] LazyInject<PCTerrainGridController> GridController;

        [Inject] PCBuildingManager BuildingManager;
        [Inject] PCLawManager LawManager;
        [Inject] PCTechTreeManager TechTreeManager;
        [Inject] PCContentLockManager ContentLockManager;
        [Inject] PCDefaults Defaults;

        /// <summary>
        /// Replaced from the quest manager's state on every Set call.
        /// </summary>
        PCQuestsLocationController QuestsLocationController;

        /// <summary>
        /// When true, Set re-registers CheckForChangesAndRefresh with the time manager and runs it
        /// once straight away.
        /// </summary>
        [SerializeField] public bool EnableCyclicInvokeViewModelChanged = false;
        /// <summary>
        /// Gates the begin and reset animation events in both Set and CheckForChangesAndRefresh.
        /// </summary>
        [SerializeField] bool EnableObjectiveFulfilledAnimation = false;

        /// <summary>
        /// Marker entries for this condition only; null when neither the quest nor the
        /// quest-plus-condition key is registered.
        /// </summary>
        [MVVMBidingAttribute] public List<(object, PCQuestsLocationController.MarkerType)> RegisteredLocation { get; private set; } = null;
        [SerializeField] UnityEvent EventShowConditionLocationOnMap = null;
        public UnityEvent<PCTechTreePerk> EventFocusOnBuildingPerkInTechTree = new UnityEvent<PCTechTreePerk>();
        public UnityEvent<PCLaw> EventFocusOnBuildingLawInLawTree = new UnityEvent<PCLaw>();
        public UnityEvent<IStructureDetailsProvider> EventBuildBuilding = new UnityEvent<IStructureDetailsProvider>();

        [SerializeField] private UnityEvent EventBeginAnimationForCompleted;
        [SerializeField] private UnityEvent EventResetAnimationForCompleted;

        [SerializeField] PCCoreEventTerrainGridTileParameter EventRequestFocusOnQuestMarkerTile;

        /// <summary>
        /// True for the two "count" operators, where showing progress above the required value is
        /// allowed.
        /// </summary>
        bool ShouldUncapCurrentValue = false;
        /// <summary>
        /// Written only by CheckForChangesAndRefresh, so the cached properties lag behind the model
        /// until that method runs.
        /// </summary>
        int CachedProgress = 0;
        bool CachedFulfilled = false;

        [SerializeField] public Color NotCompletedTextColor;
        [SerializeField] public Color CompletedTextColor;
        [SerializeField] public Sprite NotCompletedIcon;
        [SerializeField] public Sprite CompletedIcon;
        [SerializeField] public Sprite FailedIcon;

        public override void Set(PCQuestConditionInstance model) {
            // The animation events fire only when a different model instance arrives, and they
            // read the model's live state, not CachedFulfilled.
            if (Model != model) {
                if (EnableObjectiveFulfilledAnimation) {
                    if (model.IsFulfilled()) {
                        EventBeginAnimationForCompleted?.Invoke();
                    }
                    else {
                        EventResetAnimationForCompleted?.Invoke();
                    }
                }
            }

            Model = model;
            // Recomputed per model, because CheckForChangesAndRefresh decides whether to clamp
            // progress from this flag.
            ShouldUncapCurrentValue = (model.ConditionDescription.Operator == PCCondition.EOperator.CountNotLessOrEqual || model.ConditionDescription.Operator == PCCondition.EOperator.CountGreaterOrEqual);

            if(EnableCyclicInvokeViewModelChanged) {
                // Removes any earlier registration of the same handler before adding it, so
                // repeated Set calls keep one subscription.
                UnbindFromEvents();

                // Tick 0 always passes the cycle check (0 modulo anything is 0), so the cached
                // values are filled at once.
                CheckForChangesAndRefresh(0);
                TimeManager.Value.AddStateTimeMilestoneProgressUpdatedListener(CheckForChangesAndRefresh);
            }
            
            QuestsLocationController = QuestManager.GetState().LocationController;

            // Cleared first so locations from a previously shown condition do not carry over when
            // no entry matches.
            RegisteredLocation = null;

            if (QuestsLocationController.ProvideRegisteredLocations.Keys.Contains(Model.QuestInstance.Quest)) {
                Dictionary<string, List<(object, PCQuestsLocationController.MarkerType)>> allLocationsForQuest = QuestsLocationController.ProvideRegisteredLocations[Model.QuestInstance.Quest];
                // The inner key is the quest asset ID with the condition Id appended, e.g. "Q1"
                // and "C2" give "Q1C2".
                if (allLocationsForQuest.Keys.Contains(Model.QuestInstance.Quest.Asset.Data.ID + Model.ConditionDescription.Id)) {
                    RegisteredLocation = allLocationsForQuest[Model.QuestInstance.Quest.Asset.Data.ID + Model.ConditionDescription.Id];
                }
            }

            InvokeEventModelViewChanged();
        }

        void CheckForChangesAndRefresh(int tick) {
            // The refresh period scales with game speed: time scale 2 gives 10, so only ticks 0,
            // 10, 20 pass. A scale below 1 truncates to 0, and then every tick passes.
            int currentCycle = 5 * (int)Time.timeScale;
            if (currentCycle != 0 && tick % currentCycle != 0) {
                return;
            }

            bool datatChanged = false;

            // A change in fulfilment forces a refresh even when progress is unchanged.
            bool currentFulfilled = Model.IsFulfilled();
            if (currentFulfilled != CachedFulfilled) {
                datatChanged = true;
                CachedFulfilled = currentFulfilled;

                if (EnableObjectiveFulfilledAnimation) {
                    if (currentFulfilled) {
                        EventBeginAnimationForCompleted?.Invoke();
                    }
                    else {
                        EventResetAnimationForCompleted?.Invoke();
                    }
                }
            }

            int progress = Model.GetProgress();
            // Exits early when nothing changed, so the view is not notified on every tick.
            if (datatChanged == false && CachedProgress == progress) {
                return;
            }

            int requiredValue = Model.GetRequiredValue();
            // Clamped unless uncapped: required 10 and progress 12 store 10, or 12 when
            // ShouldUncapCurrentValue is true.
            CachedProgress = (ShouldUncapCurrentValue || progress <= requiredValue) ? progress : requiredValue;


            InvokeEventModelViewChanged();
        }

        /// <summary>
        /// BindToEvents skips binding while no model has been set yet.
        /// </summary>
        void OnEnable() {
            BindToEvents();
        }

        void OnDisable() {
            UnbindFromEvents();
        }

        void OnDestroy() {
            UnbindFromEvents();
        }

        public void RefreshViewModel() {
            InvokeEventModelViewChanged();
        }

        void BindToEvents() {
            if(TimeManager == null || Model == null) {
                return;
            }

            TimeManager.Value.AddStateTimeMilestoneProgressUpdatedListener(CheckForChangesAndRefresh);
        }

        void UnbindFromEvents() {
            // Removal is skipped while the game is reloading or quitting.
            if (TimeManager == null || PCGameController.gameReloadingOrQuitting) {
                return;
            }

            TimeManager.Value.RemoveStateTimeMilestoneProgressUpdatedListener(CheckForChangesAndRefresh);
        }


        [MVVMBidingAttribute] public string Name => Model.ConditionDescription.Condition.ConditionType;
		[MVVMBidingAttribute] public bool Fullfilled => Model.IsFulfilled();
		[MVVMBidingAttribute] public bool NotFulfilled => !Model.IsFulfilled();
        [MVVMBidingAttribute] public string Log => Model.GetLog();
        /// <summary>
        /// Non-breaking spaces keep the progress text on the same line as the log; the sprite tag
        /// is TextMeshPro inline markup.
        /// </summary>
        [MVVMBidingAttribute] public string LogWithProgressNeutralColor => new StringBuilder()
            .Append(Model.GetLog())
            .Append("\u00A0").Append(CachedProgressString).Append("\u00A0")
            .Append("<sprite name=\"IconCircleInfo\">")
            .ToString();
        /// <summary>
        /// One color while the condition is pending and the quest has not failed, white in every
        /// other case; ObjectiveTextColor below uses the same rule.
        /// </summary>
        [MVVMBidingAttribute] public Color IconColor => (!Model.IsFulfilled() && Model.QuestInstance.State != PCQuestInstance.EQuestInstanceState.Failed) ? new Color(0.1882353f, 0.1764706f, 0.1803922f) : new Color(1f, 1f, 1f);
        [MVVMBidingAttribute] public Color ObjectiveTextColor => (!Model.IsFulfilled() && Model.QuestInstance.State != PCQuestInstance.EQuestInstanceState.Failed) ? new Color(0.1882353f, 0.1764706f, 0.1803922f) : new Color(1f, 1f, 1f);
        /// <summary>
        /// A fulfilled failure condition and an unfulfilled condition of a failed quest share one
        /// color; a fulfilled success condition and a pending condition each get their own.
        /// </summary>
        [MVVMBidingAttribute] public Color BackgroundColor => Model.IsFulfilled() ? Model.IsSuccessCondition ? new Color(0.459f, 0.51f, 0.075f) : new Color(0.859f, 0.278f, 0.102f) : (Model.QuestInstance.State == PCQuestInstance.EQuestInstanceState.Failed ? new Color(0.859f, 0.278f, 0.102f) : new Color(0.984f, 0.949f, 0.863f));

        [MVVMBidingAttribute] public Color TextColorCached => CachedFulfilled ? CompletedTextColor : NotCompletedTextColor;
        /// <summary>
        /// Reads CachedFulfilled rather than the live state, and returns null when the matching
        /// sprite is unassigned, with no fallback to another sprite.
        /// </summary>
        [MVVMBidingAttribute] public Sprite IconCached {
            get {
                if (CachedFulfilled) {
                    if (Model.IsSuccessCondition) {
                        if (CompletedIcon != null) {
                            return CompletedIcon;
                        }
                    }
                    else if (FailedIcon != null) {
                        return FailedIcon;
                    }
                }
                else if (NotCompletedIcon != null) {
                    return NotCompletedIcon;
                }

                return null;
            }
        }

        [MVVMBidingAttribute]
        public Sprite Icon {
            // Unlike IconCached, an unfulfilled condition in a failed quest shows FailedIcon.
            get {
                if (Model.IsFulfilled()) {
                    if (Model.IsSuccessCondition) {
                        if (CompletedIcon != null) {
                            return CompletedIcon;
                        }
                    }
                    else if (FailedIcon != null) {
                        return FailedIcon;
                    }
                }
                else if (Model.QuestInstance.State != PCQuestInstance.EQuestInstanceState.Failed) {
                    if (NotCompletedIcon != null) {
                        return NotCompletedIcon;
                    }
                }
                else if (FailedIcon != null) {
                    return FailedIcon;
                }

                return null;
            }
        }

        /// <summary>
        /// A required value of 1 is treated as a yes/no objective and gets no counter.
        /// </summary>
        [MVVMBidingAttribute] public bool IsCountable => Model.GetRequiredValue() > 1 && Model.IsFulfilled() == false;

		/// <summary>
		/// Cached progress 3 with required 5 gives "&lt;nobr&gt;3 / 5&lt;/nobr&gt;", which stops
		/// the line wrapping inside the counter.
		/// </summary>
		[MVVMBidingAttribute] public string CachedProgressString => (Model.GetRequiredValue() > 1) ? $"<nobr>{CachedProgress} / {Model.GetRequiredValue()}</nobr>" : "";
        [MVVMBidingAttribute] public string ProgressString => IsCountable ? Model.GetProgress() + " / " + Model.GetRequiredValue() : "";
        [MVVMBidingAttribute] public bool ShowTimeLeftLabel => Model.QuestInstance.Quest.IsTimed() && Fullfilled == false;
        /// <summary>
        /// Integer division rounds down: limit 300, passed 130 and 50 ticks per cycle give 170 / 50
        /// = 3.
        /// </summary>
        int DaysLeftValue => (Model.QuestInstance.Quest.TimeLimit - Model.QuestInstance.TimePassed) / Defaults.Data.BaseTicksPerCycle;
        [MVVMBidingAttribute] public string DaysLeft => new StringBuilder().Append(DaysLeftValue).Append(" ").Append(LocalizationStaticKeys.QUESTSPANEL_QuestDays_Label.GetTranslationFromId()).ToString();

        /// <summary>
        /// Uses the implicit bool conversion of the returned Unity object, which is false for a
        /// null icon.
        /// </summary>
        [MVVMBidingAttribute] public bool HasIcon => Model.ConditionDescription.GetIcon();
        [MVVMBidingAttribute] public Sprite ConditionIcon => Model.ConditionDescription.GetIcon();

        [MVVMBidingAttribute] public bool HasRegisteredLocation => RegisteredLocation != null && RegisteredLocation.Count > 0;



        [MVVMBidingAttribute]
        public PCBuilding RequiredBuilding {
            get {
				// For building conditions, the first value before the operator is the building id,
				// resolved through the building manager's state.
				if(Model.ConditionDescription.Condition is PCConditionCityHasBuilding) {
					string ID = Model.ConditionDescription.ValuesBeforeOperator.FirstOrDefault();
					if (BuildingManager.GetState().BuildingById.ContainsKey(ID)) {
						return BuildingManager.GetState().BuildingById[ID];
					}
				}
				return null;
            }
		}

        [MVVMBidingAttribute] public PCLaw RequiredLaw { 
            get {
				// A law requested by the quest itself takes precedence over the law named in the
				// condition.
				if(RequestedLaw) {
					return RequestedLaw;
				}
				if (Model.ConditionDescription.Condition is PCConditionCityHasLaw) {
					string ID = Model.ConditionDescription.ValuesBeforeOperator.FirstOrDefault();
					if (LawManager.GetState().LawsById.ContainsKey(ID)) {
						return LawManager.GetState().LawsById[ID];
					}
				}
				return null;
            }
        }

        bool RequiresBuilding => RequiredBuilding != null;

        /// <summary>
        /// The found perk is used as the final test, so the button also needs an unlock perk whose
        /// first unlocked building is this building, and the tech tree must not be content-locked.
        /// </summary>
        [MVVMBidingAttribute] public bool ShowUnlockBuildingInTechTreeButton => RequiresBuilding 
            && RequiredBuilding.IsPerkLocked() 
            && ContentLockManager.IsLockTypeActive(PCContentLockManagerState.EContentLockType.TechTree) == false
			&& TechTreeManager.GetState().PerksById.Values.ToList().Find(perk => perk is PCTechTreePerkUnlock p && p.GetFirstFromPosiblyManyBuildingToUnlock() == RequiredBuilding);

        /// <summary>
        /// Same pattern for the law tree: some law must list the building among the buildings it
        /// unlocks.
        /// </summary>
        [MVVMBidingAttribute] public bool ShowUnlockBuildingLawTreeButton => RequiresBuilding
            && RequiredBuilding.IsPerkLocked()
            && ContentLockManager.IsLockTypeActive(PCContentLockManagerState.EContentLockType.LawTree) == false
            && LawManager.GetState().LawsById.Values.ToList().Find(law => law.UnlockedBuildings.Contains(RequiredBuilding));

        /// <summary>
        /// Building is offered only when the building is placeable now, not perk-locked, and at
        /// least one storage building instance exists.
        /// </summary>
        [MVVMBidingAttribute] public bool ShowBuildBuildingButton => RequiresBuilding
            && RequiredBuilding.CanBuildNow()
            && RequiredBuilding.IsPerkLocked() == false
            && BuildingManager.GetState().CreatedStructures.StorageBuildingInstances.IsNullOrEmpty() == false;

        [MVVMBidingAttribute] public string TooltipHeader => Model.QuestInstance.Quest.Asset.Data.NameKey.GetTranslationFromId();
        [MVVMBidingAttribute] public string TooltipDescription {
			get {
                // Placeholders for the localized tooltip; an empty string stands in when no law or
                // building applies.
                Dictionary<string, string> parameters = new Dictionary<string, string>() {
                    { "Law", RequiredLaw ? RequiredLaw.Asset.Data.NameKey.GetTranslationFromId() : "" },
                    { "Building", RequiredBuilding ? RequiredBuilding.GetNameKey().GetTranslationFromId() : "" }
                };

                // The condition's position in the quest's success list selects the tooltip key at
                // the same index, and "Value" supplies its required amount.
                if (Model.IsSuccessCondition && Model.QuestInstance.SuccessConditions.Contains(Model)) {
                    int i = Model.QuestInstance.SuccessConditions.ToList().IndexOf(Model);
                    parameters["Value"] = Model.QuestInstance.SuccessConditions[i].GetRequiredValue().ToString();
                    if (Model.QuestInstance.Quest.Asset.Data.SuccessConditionsTooltipsKey.IsValidIndex(i)) {
                        return  Model.QuestInstance.Quest.Asset.Data.SuccessConditionsTooltipsKey[i].GetTranslationFromId(parameters);
                    }
                }
                else if(Model.QuestInstance.FailureConditions.Contains(Model)) {
                    int i = Model.QuestInstance.FailureConditions.ToList().IndexOf(Model);
                    parameters["Value"] = Model.QuestInstance.FailureConditions.ToList()[i].GetRequiredValue().ToString();
                    if (Model.QuestInstance.Quest.Asset.Data.FailureConditionsTooltipsKey.IsValidIndex(i)) {
                        return Model.QuestInstance.Quest.Asset.Data.FailureConditionsTooltipsKey[i].GetTranslationFromId(parameters);
                    }
                }

                // Falls back to the log with progress when no tooltip key exists at that index.
                return LogWithProgressNeutralColor;
            }
        }

        [MVVMBidingAttribute] public PCLaw RequestedLaw => Model.QuestInstance.Quest.RequestedLaw;

        public void OnShowConditionLocationButton(object locationObject) {
            if (GridController == null) {
                return;
            }

            // The map is shown whenever a grid controller exists, even if no marker matches
            // afterwards.
            EventShowConditionLocationOnMap?.Invoke();

            if (RegisteredLocation == null || RegisteredLocation.Count == 0 || locationObject == null) {
                return;
            }

            (object, PCQuestsLocationController.MarkerType) markerToShow = RegisteredLocation.FirstOrDefault(l => l.Item1 == locationObject);
            // With no match, FirstOrDefault returns a default tuple whose Item1 is null; matching
            // compares references.
            if(markerToShow.Item1 == null) {
                return;
            }
            int markerIndex = RegisteredLocation.IndexOf(markerToShow);

            // Dispatch by runtime type; any other object type leaves the map without a focus
            // request.
            switch (RegisteredLocation[markerIndex].Item1) {
                case PCStructureInstance structureInstance:
                    GridController.Value.RequestFocusOnStructureInstance(structureInstance);
                    break;
                case PCCluster cluster:
                    GridController.Value.RequestFocusOnSelectedCluster(cluster);
                    break;
                case PCTerrainGridTile gridTile:
                    EventRequestFocusOnQuestMarkerTile?.Invoke(gridTile);
                    break;
            }
        }

		public void OnGoToTechTreePerkButtonDown() {
			if(RequiresBuilding) {
                // Uses the same predicate as ShowUnlockBuildingInTechTreeButton, so the button
                // focuses the perk that made it visible.
                PCTechTreePerk perk = TechTreeManager.GetState().PerksById.Values.ToList().FirstOrDefault(perk => perk is PCTechTreePerkUnlock p && p.GetFirstFromPosiblyManyBuildingToUnlock() == RequiredBuilding);
                if(perk == null) {
                    return;
                }

                EventFocusOnBuildingPerkInTechTree?.Invoke(perk);
            }
        }

        public void OnBuildBuildingButtonDown() {
            if (RequiresBuilding) {
                // RequiredBuilding is passed as the structure details provider.
                EventBuildBuilding?.Invoke(RequiredBuilding);
            }
        }

        public void OnGoToLawTreeButtonDown() {
            if (RequiresBuilding) {
                // Takes the first law whose unlocked buildings include the required building,
                // matching ShowUnlockBuildingLawTreeButton.
                PCLaw law = LawManager.GetState().LawsById.Values.ToList().FirstOrDefault(law => law.UnlockedBuildings.Contains(RequiredBuilding));
                if (law == null) {
                    return;
                }

                EventFocusOnBuildingLawInLawTree?.Invoke(law);
            }
        }
    }
}
