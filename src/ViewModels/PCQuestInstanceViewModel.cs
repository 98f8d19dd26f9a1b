/*
 * Exposes one quest instance to MVVM-bound UI. Each [MVVMBiding] member reads the bound
 * PCQuestInstance, its quest asset data, the injected PCDefaults or the quest manager's state on
 * demand, so values are recomputed whenever bindings pull them. Set swaps the model, moves the
 * event subscription and character-image loading to the new instance, then raises the change
 * event. Refresh, the toolbar toggle, the finish button and, optionally, Update raise that same
 * event so views re-read the bindings. OnDisable releases the character images loaded in Set.
 */
using PC.Laws;
using UnityEngine;
using Zenject;
using VM.MVVM;
using System.Collections.Generic;
using System;
using TMPro;
using System.Linq;
using PC.Quests;
using PC.Actors;
using PC.MessageSystem;
using PC.GameEvents;
using PC.HUD;
using PC.Conditions;
using PC.Extensions;
using VM;
using UVals = PC.Utilities.Values;
using UnityEngine.Events;

using System.Text;

namespace PC.ViewModels
{
    public class PCQuestInstanceViewModel : MVVMGenericDefaultViewModel<PCQuestInstance>
    {
        [Inject]
        PCDefaults Defaults;
        [Inject]
        PC.Quests.PCQuestManager QuestManager;
        [SerializeField] public Sprite SucceededIcon;
        [SerializeField] public Sprite FailedIcon;
        /// <summary>
        /// When true, Update raises the change event every frame, so bound views re-read every
        /// member continuously instead of only on model events.
        /// </summary>
        [SerializeField] public bool RefreshOnUpdate;
        [SerializeField] public UnityEvent EventQuestInstanceSelected;

        /// <summary>
        /// Any state other than Succeeded, including a quest still in progress, maps to FailedIcon.
        /// </summary>
        [MVVMBiding]
        public Sprite Icon =>  Model.State == PCQuestInstance.EQuestInstanceState.Succeeded ? SucceededIcon : FailedIcon;
        [MVVMBiding]
        public bool QuestSucceeded => Model.State == PCQuestInstance.EQuestInstanceState.Succeeded;
        /// <summary>
        /// Succeeded quests get a fixed tint, and every other state keeps the icon white.
        /// </summary>
        [MVVMBiding]
        public Color IconColor => Model.State == PCQuestInstance.EQuestInstanceState.Succeeded ? new Color(0.4392157f, 0.7137255f, 0f) : Color.white;
        [MVVMBiding]
        public bool IsSelected => Model.IsSelectedInQuestWindow;

        /// <summary>
        /// Keeps only effect log entries whose Header is non-empty, so headerless entries never
        /// show as outcomes. The query is evaluated again on each read.
        /// </summary>
        [MVVMBiding]
        public IEnumerable<PCGameEventsLogEntry> QuestOutcome => Model.EffectLogs.Where(log => !log.Header.IsNullOrEmpty());
       
        [MVVMBiding]
        public bool HasAnyOutcome => !QuestOutcome.IsNullOrEmpty();

        /// <summary>
        /// Actor is computed from Model, so the old actor's images must be released before base.Set
        /// replaces Model. Afterwards Actor resolves to the new instance's assignee, whose images
        /// are loaded. Unsubscribing first keeps the previous instance's checks from refreshing
        /// this view.
        /// </summary>
        public override void Set(PCQuestInstance model)
        {
            if(Model != null)
            {
                if(Actor && model != Model)
                {
                    Actor.Actor.Asset.ReleaseImages(this);
                }

                Model.EventNonSerializedCheckPerformed -= Refresh;
            }           
            base.Set(model);

            if(Model != null)
            {
                if (Actor)
                {
                    Actor.Actor.Asset.LoadCharacterImages(this);
                }
                Model.EventNonSerializedCheckPerformed += Refresh;
            }
            // Raised in every case, including when the new model is null.
            InvokeEventModelViewChanged();
        }

        [MVVMBiding]
        public PCQuestInstance QuestInstance => Model;
        [MVVMBiding]
        public string Name => Model.Quest.Asset.Data.Name;
        [MVVMBiding]
        public string NameKey => Model.Quest.Asset.Data.NameKey;
        [MVVMBiding]
        public string LocalizedName => NameKey.GetTranslationFromId();        
        [MVVMBiding]
        public string Description => Model.Quest.Asset.Data.Description;
        [MVVMBiding]
        public string DescriptionKey => Model.Quest.Asset.Data.DescriptionKey;
        [MVVMBiding]
        public string LocalizedDescription => DescriptionKey.GetTranslationFromId(null, true, Model.Quest);
        [MVVMBiding]
        public bool IsPromiseQuest => Model.Quest.Asset.Data.IsPromiseQuest;
        [MVVMBiding]
        public PCLaw RequestedLaw => Model.Quest.RequestedLaw;
        [MVVMBiding]
        public PCActorInstance Actor => Model.GetAssignActor();
        [MVVMBiding]
        public Sprite ActorPortrait => Actor?.Actor.Asset.GetCharacterIcon;
        [MVVMBiding]
        public Sprite ActorImage => Actor?.Actor.Asset.GetCharacterImage;
        /// <summary>
        /// Builds a rich-text block: success conditions one per line with fulfilled ones wrapped in
        /// green, a dashed separator, then failure conditions with fulfilled ones wrapped in red.
        /// Each condition's IsFulfilled result is computed once and reused for both the opening and
        /// the closing tag, so the tags always pair up.
        /// </summary>
        [MVVMBiding]
        public string ConditionsString
        {
            get
            {                
                StringBuilder builder = new StringBuilder();
                foreach (var condition in Model.SuccessConditions)
                {
                    bool fulfulied = condition.IsFulfilled();
                    if(fulfulied)
                        builder.Append("<color=\"green\">");
                    builder.Append(condition.GetLog());
                    if(fulfulied)
                        builder.Append("</color>");
                    builder.Append('\n');
                }
                builder.Append("---------\n");
                foreach (var condition in Model.FailureConditions)
                {
                    bool fulfulied = condition.IsFulfilled();
                    if (fulfulied)
                        builder.Append("<color=\"red\">");
                    builder.Append(condition.GetLog());
                    if (fulfulied)
                        builder.Append("</color>");
                }
                return builder.ToString();
            }
        }
        /// <summary>
        /// Copied into a new List on every read.
        /// </summary>
        [MVVMBiding]
        public List<PCQuestConditionInstance> SuccessConditions => Model.SuccessConditions.ToList();
        [MVVMBiding]
        public bool HasFailureConditions => Model.FailureConditions.Count > 0;
        [MVVMBiding]
        public IReadOnlyCollection<PCQuestConditionInstance> FailureConditions => Model.FailureConditions;

        [MVVMBiding]
        public void AbandonQuest()
        {            
            Debug.Log("Abandon Quest");
        }

        [MVVMBiding]
        public bool CanAbandonQuest => Model.Quest.Asset.Data.CanBeAbandoned;
        [MVVMBiding ]
        public bool IsTimed => Model.Quest.IsTimed();
        /// <summary>
        /// Integer division truncates to whole cycles. With TimeLimit 50, TimePassed 23 and
        /// BaseTicksPerCycle 10, (50 - 23) / 10 gives 2.
        /// </summary>
        private int DaysLeftValue => (Model.Quest.TimeLimit - Model.TimePassed) / Defaults.Data.BaseTicksPerCycle;

        [MVVMBiding]
        public string DaysLeft => DaysLeftValue.ToString() + LocalizationStaticKeys.QUESTSPANEL_QuestDays_Label.GetTranslationFromId();
       
        /// <summary>
        /// Hands the day count to the translation lookup under the DaysLeft key, for use by the
        /// translated text.
        /// </summary>
        [MVVMBiding]
        public string DaysLeftText
        {
            get
            {
                var data = new Dictionary<string, string>()
                { 
                    { "DaysLeft", DaysLeftValue.ToString()}
                };
                return LocalizationStaticKeys.QUESTSPANEL_DaysLeft.GetTranslationFromId(data);
            }
        }

        [MVVMBiding]
        public bool AnyLocationMarkers
        {
            get
            {
                if (!Model)
                    return false;
                var locationController = QuestManager.GetState().LocationController;
                // Checking the key first keeps the dictionary indexer from throwing for quests
                // that never registered locations. A registered but empty entry also yields false.
                if (!locationController.ProvideRegisteredLocations.ContainsKey(Model.Quest))
                    return false;
                return locationController.ProvideRegisteredLocations[Model.Quest].Any();
            }
        }

        [MVVMBiding]
        public bool IsMainQuest => Model.Quest.Asset.Data.Type == PCDataQuestsTuple.EType.Main;
        [MVVMBiding]
        public bool IsSideQuest => !IsMainQuest;
        [MVVMBiding]
        public bool IsShownOnQuestsTooblar => Model.ShowOnQuestToolbar;
        /// <summary>
        /// True for every state except Failed and Succeeded, meaning quests not yet resolved either
        /// way.
        /// </summary>
        [MVVMBiding]
        public bool CanBeShownOnQuestsToolbar => Model.State != PCQuestInstance.EQuestInstanceState.Failed && Model.State != PCQuestInstance.EQuestInstanceState.Succeeded;
        [MVVMBiding]
        public bool ShowPinOnSideToggle => IsSideQuest && CanBeShownOnQuestsToolbar;
        [MVVMBiding]
        public bool ShowTimeLeftLabel => IsTimed && CanBeShownOnQuestsToolbar;
        /// <summary>
        /// True only when the quest data asks the player to finalize it and the instance is in
        /// neither the manager's failed list nor its succeeded list.
        /// </summary>
        [MVVMBiding]
        public bool IsPlayerFinishedQuest => Model && Model.Quest.Asset.Data.PlayerFinalization && 
            !QuestManager.GetState().FailedQuestInstances.Contains(QuestInstance) && !QuestManager.GetState().SucceededQuestInstances.Contains(QuestInstance);
        [MVVMBiding]
        public bool CanFinishQuest => IsPlayerFinishedQuest && QuestInstance.CanManuallyReturnQuest;
        /// <summary>
        /// Returns the quest only when CanFinishQuest holds, but raises the change event either way
        /// so buttons and labels re-read the current state.
        /// </summary>
        [MVVMBiding]
        public void OnFinishQuestButtonClick()
        {
            if (CanFinishQuest)
                QuestInstance.ReturnQuestManually();
            InvokeEventModelViewChanged();
        }
        [MVVMBiding]
        public float RemainingTimeProgress => IsTimed ? 1 - (float)Model.TimePassed / Model.Quest.TimeLimit : 1;

        [MVVMBiding]
        public bool IsPromiseQuestRequestingLaw => Model && Model.Quest.IsPromiseQuest && Model.Quest.RequestedLaw;

        [MVVMBiding]
        public bool HasInteractiveElementsInDescription => IsPromiseQuestRequestingLaw || (IsPlayerFinishedQuest && CanFinishQuest);

        /// <summary>
        /// Writes the toggle value straight into the model and then notifies bindings. Without a
        /// model, the call is ignored.
        /// </summary>
        public void OnShowOnQuestsToolbarToggle(bool toggle)
        {
            if (Model != null)
            {
                Model.ShowOnQuestToolbar = toggle;
                InvokeEventModelViewChanged();
            }
        }

        /// <summary>
        /// Only a selection raises EventQuestInstanceSelected, and a deselection does nothing.
        /// </summary>
        public void OnQuestInstanceSelected(bool selected)
        {
            if (selected)
            {
                EventQuestInstanceSelected?.Invoke();
            }
        }

        /// <summary>
        /// Handler for the model's EventNonSerializedCheckPerformed, subscribed in Set. The quest
        /// instance argument is not used.
        /// </summary>
        public void Refresh(PCQuestInstance questInstance)
        {
            InvokeEventModelViewChanged();
        }

        private void Update()
        {            
            if(RefreshOnUpdate)
            {
                InvokeEventModelViewChanged();
            }
        }

        /// <summary>
        /// Counterpart to the LoadCharacterImages call in Set. It releases the current actor's
        /// images when the component is disabled.
        /// </summary>
        private void OnDisable()
        {
            if (Model != null && Actor != null)
            {
                Actor.Actor.Asset.ReleaseImages(this);
            }
        }
    }
}
