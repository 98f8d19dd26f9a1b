/*
 * Binds one game event instance to the event window through MVVM and exposes its header, body,
 * effect log, visible choices, quest objectives, actor, clan and end-game details as bindable
 * properties. Set is the entry point when the window switches events: it releases the previous
 * event's graphics, loads the new ones, chooses the window style, fires the collectable hook and
 * then notifies the bindings. OnEnable and OnDisable repeat the load and release around visibility
 * and start or reset the success and fail animators from the matching active quest's state. Hover
 * callbacks from tribe leader views keep the hovered leader, which drives SuggestionColor and the
 * EventLeaderHovered event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PC.Actors;
using PC.CheatsAndDebug;
using PC.Citizens;
using PC.Conditions;
using PC.Effects;
using PC.Extensions;
using PC.GameEvents;
using PC.Quests;
using PC.ViewModels;
using UnityEngine;
using PC.Laws;
using PC.Sound;
using VM.MVVM;
using Zenject;
using UnityEngine.Events;
using PC.Buildings;
using PC.Onboarding;
using PC.Tools;
using UnityEngine.Serialization;
using PC.UserData;
using PC.Perks;
using VM;


namespace PC
{
    [MVVMBiding]
    public class PCGameEventViewModel : MVVMGenericDefaultViewModel<PCGameEventInstance>
    {
        private PCGameEventsManager GameEventManager;

        /// <summary>
        /// Holds the leader currently under the pointer. OnLeaderHoverEnter sets it and
        /// OnLeaderHoverExit clears it. While it is null, SuggestionColor stays white.
        /// </summary>
        private PCCitizenTribeLeaderViewModel HoveredLeaderViewModel;

        /// <summary>
        /// Zenject fills these injected fields, and the getters below read them without null
        /// checks, so they must be set before any binding is evaluated.
        /// </summary>
        [Inject]
        PCCitizenManager CitizenManager;
        [Inject]
        PCGameEventsFlagsController EventsFlagsController;
        [Inject]
        PCQuestManager QuestManager;
        [Inject]
        PCBuildingDerelictModulesDataManager DerelictModulesDataManager;
        [Inject]
        PCOnboardingSequenceManager OnboardingSequenceManager;
        [Inject]
        IGameManager GameManager;
        /// <summary>
        /// Supplies the choice statistics that LoadEventGraphics uses to pick an end-game graphic.
        /// </summary>
        [Inject]
        PCGameEventsManager GameEventsManager;
        /// <summary>
        /// Both animators are optional, and every use checks them for null first.
        /// </summary>
        [SerializeField]
        Animator SuccessAnimator;
        [SerializeField] Animator FailAnimator;
        /// <summary>
        /// Raised by Set whenever the new model's hub is marked collectable.
        /// </summary>
        [SerializeField]
        UnityEvent OnCollectableEvent;
        /// <summary>
        /// Used by ActorImage when the event has no assigned actor.
        /// </summary>
        [SerializeField]
        public Sprite ActorDefaultSprite;

        /// <summary>
        /// Holds the end-game sprite picked in LoadEventGraphics. While it is non-null it takes
        /// precedence in MajorEventGraphic, and ReleaseEventGraphics clears it.
        /// </summary>
        Sprite LoadedGraphic;

        /// <summary>
        /// Hub IDs listed here force HasSuccessConditions to false, whatever state the quest is in.
        /// </summary>
        [SerializeField]
        List<string> EventIdsToHideObjectivesAndShowOutcomeOfFirstChoice = new List<string>();

        /// <summary>
        /// IsBanishClanEvent compares the hub ID against this value.
        /// </summary>
        private const string BanishEventID = "Tribe_ExileTribe_H3";

        public const string IsObjectOfExileFlag = "IsObjectOfExile";
        
        /// <summary>
        /// One of these five is loaded per end-game event, depending on the most supported ideology
        /// combination. ReleaseEventGraphics releases all five regardless.
        /// </summary>
        [SerializeField]
        VM.VMResourceObject NeutralEndGameGraphic;
        [SerializeField]
        VM.VMResourceObject NewWorldAutocracyEndGameGraphic;
        [SerializeField]
        VM.VMResourceObject NewWorldLibertyEndGameGraphic;
        [SerializeField]
        VM.VMResourceObject OldWorldAutocracyEndGameGraphic;
        [SerializeField]
        VM.VMResourceObject OldWorldLibertyEndGameGraphic;

        /// <summary>
        /// Set assigns Standard or Major, and AnchorsMaxDependingOnWindowStyle reads it.
        /// </summary>
        EEventWindowStyle WindowStyle;

        /// <summary>
        /// Raised with true on hover enter and with false on hover exit.
        /// </summary>
        public event Action<bool> EventLeaderHovered;

        /// <summary>
        /// The derelict module that currently owns an event, read fresh from the derelict data
        /// state on every access.
        /// </summary>
        PCBuildingDerelictModule DerelictModuleEventOwner => DerelictModulesDataManager.GetState().CurrentModuleEventOwner;
        
        [MVVMBiding]
        public PCStructureInstance DerelictStructureInstance => IsDerelictApproachEvent ? DerelictModulesDataManager.GetState().CurrentModuleEventOwner.RelatedStructureInstance : null;
        
        /// <summary>
        /// A new clan discovery wins over a derelict owner: when both are present, the event is not
        /// treated as a derelict approach.
        /// </summary>
        [MVVMBiding]
        public bool IsDerelictApproachEvent => DerelictModuleEventOwner && !IsNewClanEvent;

        [MVVMBiding]
        public PCGameEventInstance Event => Model;

        /// <summary>
        /// The short-circuit stops at a missing model or a missing quest before IsPromiseQuest is
        /// read.
        /// </summary>
        [MVVMBiding]
        public bool IsPromiseQuest => Model && Model.Quest && Model.Quest.IsPromiseQuest;

        [MVVMBiding]
        public bool ShowLawSidePanel => IsPromiseQuest && PromiseQuestLaw;

        /// <summary>
        /// ElementAt(0) runs only after HaveOnlyOneChoice confirms there is exactly one visible
        /// choice. That choice must use the Accept body key for the special confirm button to show.
        /// </summary>
        [MVVMBiding]
        public bool ShowSpecialConfirmButtonChoice => HaveOnlyOneChoice && EventChoices().ElementAt(0).Data.BodyLocalizationKey == LocalizationStaticKeys.EVENTCHOICES_Event_Choice_Accept;
        
        [MVVMBiding]
        public bool ShowStandardButtonChoices => !ShowSpecialConfirmButtonChoice;
        
        
        /// <summary>
        /// Counts choices after potential-condition filtering, so hidden hub choices do not count
        /// toward the single-choice case.
        /// </summary>
        bool HaveOnlyOneChoice => EventChoices().Count == 1;
        [MVVMBiding]
        public PCLaw PromiseQuestLaw => IsPromiseQuest ? Model.Quest.RequestedLaw : null;
        [MVVMBiding]
        public string EventHeader => Model.GetHubHeader();
        [MVVMBiding]
        public string EventDescription
        {
            // The hub body, then one empty line (two NewLines), then the effects log of the last
            // choice.
            get { return $"{Model.GetHubBody()}{Environment.NewLine}{Environment.NewLine}{Model.GetLastChoiceWithEffectsLog()}"; }
        }
        /// <summary>
        /// Falls back to an empty string when the hub body is null.
        /// </summary>
        [MVVMBiding]
        public string EventDescriptionNoEffect => Model.GetHubBody() ?? "";
        [MVVMBiding]
        public string EventEffectsDescription => Model.GetLastChoiceWithEffectsLog() ?? "";
        [MVVMBiding]
        public List<PCGameEventsLogEntry> EventOutcomeList => Model.GetLastChoiceWithEffectsLogs();
        [MVVMBiding]
        public bool HasAnyOutcome => EventOutcomeList.Any();

        /// <summary>
        /// Is false only when a matching active quest exists with the id Quest_FishCrisisPrelude.
        /// With no active quest instance it is true.
        /// </summary>
        [MVVMBiding]
        public bool DisplayStandardObjectivesAndOutcomes => !QuestInstance || QuestInstance.Quest.GetId() != "Quest_FishCrisisPrelude";

        [MVVMBiding] public bool HasAnyObjectives => !QuestObjectives.IsNullOrEmpty();

        /// <summary>
        /// Builds a fresh wrapper on every read, pairing this event with no choice.
        /// </summary>
        [MVVMBiding] public PCEventWithChoiceAsset EventWithNullChoice => new PCEventWithChoiceAsset(){ ChoiceAsset = null, EventInstance = Event};

        /// <summary>
        /// Walks the hub's choices in order and keeps those whose potential condition passes for
        /// this event instance. A new list is built on each call, so the several properties that
        /// call it each filter again.
        /// </summary>
        [MVVMBiding]
        public IReadOnlyCollection<PCGameEventChoiceAsset> EventChoices()
        {
            List<PCGameEventChoiceAsset> Result = new List<PCGameEventChoiceAsset>();
            foreach (PCGameEventChoiceAsset Choice in Model.HubAsset.ChoicesReadOnly)
            {
                if (Model.CheckChoicePotentialCondition(Choice))
                {
                    Result.Add(Choice);
                }
            }

            return Result;
        }

        /// <summary>
        /// Numbers the visible choices starting at 1. Only filtered choices are numbered, so hidden
        /// ones leave no gaps. Example: if hub choices A, B, C exist and B is hidden, the result is
        /// (1,A), (2,C).
        /// </summary>
        [MVVMBiding]
        public List<KeyValuePair<int, PCGameEventChoiceAsset>> EventChoicesWithIndex
        {
            get
            {
                var Result = new List<KeyValuePair<int, PCGameEventChoiceAsset>>();
                int Index = 1;
                foreach (var Choice in EventChoices())
                {
                    Result.Add(new KeyValuePair<int, PCGameEventChoiceAsset>(Index, Choice));
                    Index++;
                }

                return Result;
            }
        }

        /// <summary>
        /// Select is deferred, so each tribe's leader is read when the binding enumerates the
        /// result.
        /// </summary>
        [MVVMBiding]
        public IEnumerable<PCCitizenLeader> ActiveTribeLeaders
        {
            get
            {
                IEnumerable<PCCitizenTribe> TribesQueryResult = CitizenManager.GetActiveTribes();
                var Result = TribesQueryResult.Select(tribe => tribe.TribeLeader);

                return Result;
            }
        }
        [MVVMBiding]
        public PCCitizenTribeLeaderViewModel CurrentlyHoveredLeaderViewModel => HoveredLeaderViewModel;

        /// <summary>
        /// Returns one entry per success condition description of the event's quest, in asset
        /// order, all marked unfulfilled. The list is empty when the event has no quest.
        /// </summary>
        [MVVMBiding]
        public List<PCConditionDescriptionModel> QuestObjectives
        {
            get
            {
                var Result = new List<PCConditionDescriptionModel>();
                if (!Model.Quest)
                {
                    return Result;
                }

                for (int i = 0; i < Model.Quest.Asset.SuccessConditionDescriptions.Count; i++)
                {
                    Result.Add(QuestObjective(Model.Quest.GetConditionDescriptionText(Model.Quest.Asset.SuccessConditionDescriptions[i])));
                }

                return Result;
            }
        }
        /// <summary>
        /// True when this event starts a quest that has objectives, or when the matching quest
        /// instance appears in the succeeded or failed lists. Even then, a hub ID listed in
        /// EventIdsToHideObjectivesAndShowOutcomeOfFirstChoice turns it false.
        /// </summary>
        [MVVMBiding]
        public bool HasSuccessConditions => ((Model.StartingQuest && QuestObjectives.Any()) || QuestManager.GetState().SucceededQuestInstances.Contains(QuestInstance) || QuestManager.GetState().FailedQuestInstances.Contains(QuestInstance)) && !EventIdsToHideObjectivesAndShowOutcomeOfFirstChoice.Contains(Event.HubAsset.Data.ID);

        /// <summary>
        /// Built the same way as QuestObjectives, but from the quest's failure condition
        /// descriptions.
        /// </summary>
        [MVVMBiding]
        public List<PCConditionDescriptionModel> FailureConditions
        {
            get
            {
                var Result = new List<PCConditionDescriptionModel>();
                if (!Model.Quest)
                {
                    return Result;
                }

                for (int i = 0; i < Model.Quest.Asset.FailtureConditionDescriptions.Count; i++)
                {
                    Result.Add(QuestObjective(Model.Quest.GetConditionDescriptionText(Model.Quest.Asset.FailtureConditionDescriptions[i])));
                }

                return Result;
            }
        }

        /// <summary>
        /// Every entry is created with IsObjectiveFulfilled set to false; nothing here checks the
        /// condition's actual progress.
        /// </summary>
        private PCConditionDescriptionModel QuestObjective(string conditionDescription)
        {
            return new PCConditionDescriptionModel()
            {
                ObjectiveDescription = conditionDescription,

                IsObjectiveFulfilled = false
            };
        }

        /// <summary>
        /// Unlike HasSuccessConditions, this only holds for the event that starts the quest.
        /// </summary>
        [MVVMBiding]
        public bool HasFailureConditions => Model.StartingQuest && FailureConditions.Any();

        /// <summary>
        /// Returns the first active quest instance for this event's quest, or null when none is
        /// active. Several getters plus OnEnable and TrigerOnboarding branch on this result.
        /// </summary>
        [MVVMBiding]
        public PCQuestInstance QuestInstance => QuestManager.GetState().ActiveQuestInstances.FirstOrDefault(q => q.Quest == Model.Quest);

        /// <summary>
        /// ActorName, ActorTitle and ActorImage each look up the assigned actor again. With no
        /// actor they fall back to an empty string or to ActorDefaultSprite.
        /// </summary>
        [MVVMBiding]
        public string ActorName
        {
            get
            {
                PCActorInstance AssignActor = Event.GetAssignActor();
                return AssignActor != null ? AssignActor.GetLocalizedName() : "";
            }
        }
        
        [MVVMBiding]
        public string ActorTitle
        {
            get
            {
                PCActorInstance AssignActor = Event.GetAssignActor();
                return AssignActor != null ? AssignActor.GetLocalizedTitle() : "";
            }
        }
        
        [MVVMBiding]
        public Sprite ActorImage
        {
            get
            {
                PCActorInstance AssignActor = Event.GetAssignActor();
                return AssignActor != null ? AssignActor.Actor.Asset.GetCharacterImage : ActorDefaultSprite;
            }
        }
        
        [MVVMBiding]
        public Color SuggestionColor => !CurrentlyHoveredLeaderViewModel ? Color.white : CurrentlyHoveredLeaderViewModel.TribeColor;
        /// <summary>
        /// The mini-event close button appears only when no choice passes its potential condition.
        /// </summary>
        [MVVMBiding]
        public bool ShowMiniEventCloseButton => !EventChoices().Any();
        
        /// <summary>
        /// Requires the matching active quest to be Completed. It then takes the first success
        /// effect of type PCEffectCityUnlockPerk and lets that effect decide. Later effects of the
        /// same type are not examined.
        /// </summary>
        [MVVMBiding]
        public bool IsUnlockElectricity
        {
            get
            {
                if (!QuestInstance || QuestInstance.State != PCQuestInstance.EQuestInstanceState.Completed)
                {
                    return false;
                }

                PCEffectDescription EffectDescription = QuestInstance.Quest.Asset.SuccessEffectsReadOnly.ToList().Find(e => e.Effect is PCEffectCityUnlockPerk);

                if (EffectDescription == null)
                {
                    return false;
                }

                return ((PCEffectCityUnlockPerk)EffectDescription.Effect).IsUnlockElectricity(EffectDescription);
            }
        }
        
        /// <summary>
        /// The x anchor is always 0.5; only y varies by style. Major gives 0.7, GameOver gives 0.5,
        /// and Standard or any other value gives 0.83.
        /// </summary>
        [MVVMBiding]
        public Vector2 AnchorsMaxDependingOnWindowStyle
        {
            get
            {
                switch (WindowStyle)
                {
                    case EEventWindowStyle.Major:
                        return new Vector2(0.5f, 0.7f);
                    case EEventWindowStyle.GameOver:
                        return new Vector2(0.5f, 0.5f);
                    case EEventWindowStyle.Standard:
                    default:
                        return new Vector2(0.5f, 0.83f);
                }
            }
        }
        
        /// <summary>
        /// A loaded end-game sprite wins. Otherwise major events use the hub's MajorEventGraphic,
        /// and all other events get null. Because IsMajorEvent includes end-game events, an
        /// end-game event without a loaded sprite falls back to the hub graphic.
        /// </summary>
        [MVVMBiding]
        public Sprite MajorEventGraphic
        {
            get
            {
                return !LoadedGraphic
                    ? (IsMajorEvent ? Model.HubAsset.MajorEventGraphic : null)
                    : LoadedGraphic;
            }
        }
        
        /// <summary>
        /// End-game events count as major here, so Set also gives them the Major window style.
        /// </summary>
        [MVVMBiding]
        public bool IsMajorEvent => Model.HubAsset.Data.MajorEvent || Model.HubAsset.Data.UseEndGameGraphics;
        /// <summary>
        /// IsStandardEvent and IsCollectableEvent are exact complements of the hub's collectable
        /// flag.
        /// </summary>
        [MVVMBiding]
        public bool IsStandardEvent => !Model.HubAsset.Data.IsCollectable;
        [MVVMBiding]
        public bool IsCollectableEvent => Model.HubAsset.Data.IsCollectable;
        /// <summary>
        /// Shows collected over total, for example 3 collected of 10 gives "3 / 10".
        /// </summary>
        [MVVMBiding]
        public string CollectedEventsCountString => $"{Model.RuntimeEventManager.CollectedCollectableEvents.Count} / {Model.RuntimeEventManager.CollectableEventsCount}";
        [MVVMBiding]
        public bool HasSubheader => !Model.HubAsset.Data.SubheaderNameKey.IsNullOrEmpty();
        [MVVMBiding]
        public string SubHeaderString => Model.HubAsset.Data.SubheaderNameKey.GetTranslationFromId();
        [MVVMBiding]
        public bool ShowStats => Model.HubAsset.Data.ShowGameStats;
        /// <summary>
        /// NewClanDiscovered is tested for truthiness, and NewClanName and NewClanIcon return empty
        /// or null when it is absent.
        /// </summary>
        [MVVMBiding]
        public bool IsNewClanEvent => Model.NewClanDiscovered;
        [MVVMBiding]
        public string NewClanName => !Model.NewClanDiscovered ? "" : Model.NewClanDiscovered.GetName();
        [MVVMBiding]
        public Sprite NewClanIcon => !Model.NewClanDiscovered ? null : Model.NewClanDiscovered.EmblemIcon;
        /// <summary>
        /// The Model check comes first, so a missing model gives false before HubAsset is read. The
        /// banished-clan getters below rely on this property.
        /// </summary>
        [MVVMBiding] public bool IsBanishClanEvent => Model && Model.HubAsset.Data.ID == BanishEventID;
        [MVVMBiding]
        public Sprite BanishedClanIcon => !IsBanishClanEvent ? null : Model.BanishedClan.EmblemIcon;
        [MVVMBiding]
        public string BanishedClanName => !IsBanishClanEvent ? "" : Model.BanishedClan.GetName();

        /// <summary>
        /// Stores the hovered leader before raising the event, so handlers that read
        /// CurrentlyHoveredLeaderViewModel or SuggestionColor already see the new leader.
        /// </summary>
        public void OnLeaderHoverEnter(PCCitizenTribeLeaderViewModel leaderViewModel)
        {
            HoveredLeaderViewModel = leaderViewModel;
            
            EventLeaderHovered?.Invoke(true);
        }
        
        /// <summary>
        /// The argument is not compared with the stored leader, so any exit clears the hover state.
        /// </summary>
        public void OnLeaderHoverExit(PCCitizenTribeLeaderViewModel leaderViewModel)
        {
            HoveredLeaderViewModel = null;
            
            EventLeaderHovered?.Invoke(false);
        }

        /// <summary>
        /// Releases graphics first. Then, for each animator present, it pulses the
        /// InterruptAnimation parameter and deactivates the object. Only OnEnable reactivates them,
        /// and only for a Completed or Failed quest.
        /// </summary>
        private void OnDisable()
        {
            ReleaseEventGraphics();
            
            if (SuccessAnimator != null)
            {
                //Making state transitions 
                SuccessAnimator.SetBool("InterruptAnimation", true);
                SuccessAnimator.SetBool("InterruptAnimation", false);
                //Reseting the animator here so it does not glitch
                SuccessAnimator.gameObject.SetActive(false);
            }

            if (FailAnimator != null)
            {
                //Making state transitions 
                FailAnimator.SetBool("InterruptAnimation", true);
                FailAnimator.SetBool("InterruptAnimation", false);
                //Reseting the animator here so it does not glitch
                FailAnimator.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Loads graphics every time the window becomes active. It plays the success or fail
        /// animation only when a matching active quest is Completed or Failed, and the
        /// Quest_FishCrisisPrelude quest is excluded from both.
        /// </summary>
        private void OnEnable()
        {
            LoadEventGraphics();
            
            if (!QuestInstance)
            {
                return;
            }
            
            if (QuestInstance.State == PCQuestInstance.EQuestInstanceState.Completed && SuccessAnimator != null && QuestInstance.Quest.GetId() != "Quest_FishCrisisPrelude")
            {
                SuccessAnimator.gameObject.SetActive(true);
                SuccessAnimator.Play("EventSuccessAnimation");
            }
            else if (QuestInstance.State == PCQuestInstance.EQuestInstanceState.Failed && FailAnimator != null && QuestInstance.Quest.GetId() != "Quest_FishCrisisPrelude")
            {
                FailAnimator.gameObject.SetActive(true);
                FailAnimator.Play("EventFailAnimation");
            }
        }

        /// <summary>
        /// Skips onboarding when a quest instance is active, when there is at most one active
        /// tribe, when only one choice is visible, or when the event is an exploration event.
        /// Example: no quest, 2 tribes, 3 visible choices and a non-exploration event lead to the
        /// PooledEventToMiniEvent sequence being tried.
        /// </summary>
        public void TrigerOnboarding()
        {
            if (QuestInstance != null || CitizenManager.GetActiveTribes().Count <= 1 || HaveOnlyOneChoice || Model.HubAsset.Data.ExplorationEvent)
            {
                return;
            }

            OnboardingSequenceManager.GetState().TryTriggerSequenceById(PCDataOnboardingSequenceTuple.EStartingIDKey.PooledEventToMiniEvent);
        }

        /// <summary>
        /// Loads graphics with this view model as the owner, and ReleaseEventGraphics releases them
        /// with the same owner. End-game events take the end-game path, other major events take the
        /// hub-graphic path, and the actor images load in either case.
        /// </summary>
        void LoadEventGraphics()
        {
            if (Model != null)
            {
                //game over graphics
                if (Model.HubAsset.Data.UseEndGameGraphics)
                {
                    //Check which graphic we need
                    switch (GameEventsManager.GetState().ChoicesStatisticsManager.GetMostSupportedIdeologyCombination().FirstOrDefault())
                    {
                        case EIdeologyCombinationType.NeutralOldWord:
                            if (NeutralEndGameGraphic != null)
                            {
                                NeutralEndGameGraphic.LoadItem<Sprite>(this);
                                LoadedGraphic = NeutralEndGameGraphic.GetLoadedObject<Sprite>();
                            }
                            break;
                        case EIdeologyCombinationType.GraphiteAutocracyNewWorld:
                            if (NewWorldAutocracyEndGameGraphic != null)
                            {
                                NewWorldAutocracyEndGameGraphic.LoadItem<Sprite>(this);
                                LoadedGraphic =  NewWorldAutocracyEndGameGraphic.GetLoadedObject<Sprite>();
                            }
                            break;
                        case EIdeologyCombinationType.CobaltLibertyNewWorld:
                            if (NewWorldLibertyEndGameGraphic != null)
                            {
                                NewWorldLibertyEndGameGraphic.LoadItem<Sprite>(this);
                                LoadedGraphic =  NewWorldLibertyEndGameGraphic.GetLoadedObject<Sprite>();
                            }
                            break;
                        case EIdeologyCombinationType.GraphiteAutocracyOldWorld:
                            if (OldWorldAutocracyEndGameGraphic != null)
                            {
                                OldWorldAutocracyEndGameGraphic.LoadItem<Sprite>(this);
                                LoadedGraphic =  OldWorldAutocracyEndGameGraphic.GetLoadedObject<Sprite>();
                            }
                            break;
                        case EIdeologyCombinationType.CobaltLibertyOldWorld:
                            if (OldWorldLibertyEndGameGraphic != null)
                            {
                                OldWorldLibertyEndGameGraphic.LoadItem<Sprite>(this);
                                LoadedGraphic =  OldWorldLibertyEndGameGraphic.GetLoadedObject<Sprite>();
                            }
                            break;
                    }   
                }
                //Standard Graphics
                else if (Model.HubAsset.Data.MajorEvent)
                {
                    // The hub graphic is loaded only when its resource exists and has a non-empty
                    // path.
                    if (Model.HubAsset.ResourceMajorEventGraphic != null && !Model.HubAsset.ResourceMajorEventGraphic.GetPath.IsNullOrEmpty())
                    {
                        Model.HubAsset.LoadMajorEventGraphic(this);
                    }
                }

                // Actor images are loaded for any event that has an assigned actor, major or not.
                if (Model.GetAssignActor())
                {
                    Model.GetAssignActor().Actor.Asset.LoadCharacterImages(this);
                }
            }
        }

        /// <summary>
        /// Releases the hub graphic and all five end-game graphics, whichever were actually loaded.
        /// It then clears LoadedGraphic and releases the assigned actor's images. It does nothing
        /// when there is no model.
        /// </summary>
        void ReleaseEventGraphics()
        {
            if (Model == null)
            {
                return;
            }
          
            Model.HubAsset.ResourceMajorEventGraphic?.ReleaseItem(this);
            NeutralEndGameGraphic?.ReleaseItem(this);
            NewWorldAutocracyEndGameGraphic?.ReleaseItem(this);
            NewWorldLibertyEndGameGraphic?.ReleaseItem(this);
            OldWorldAutocracyEndGameGraphic?.ReleaseItem(this);
            OldWorldLibertyEndGameGraphic?.ReleaseItem(this);
            
            LoadedGraphic = null;
            
            if (Event.GetAssignActor())
            {
                Event.GetAssignActor().Actor.Asset.ReleaseImages(this);
            }
        }


        /// <summary>
        /// Releases only when the model actually changes, so setting the same event again skips the
        /// release and only loads again. The bindings are notified last, after the graphics and
        /// WindowStyle have been updated.
        /// </summary>
        public override void Set(PCGameEventInstance model)
        {
            //Release previously loaded event graphics since we switching event
            if (Model != model)
            {
                ReleaseEventGraphics();
            }
            Model = model;
            LoadEventGraphics();
            // The style is reset to Standard before the major check, so a previous major event's
            // style does not carry over.
            WindowStyle = EEventWindowStyle.Standard;

            if (IsMajorEvent)
            {
                WindowStyle = EEventWindowStyle.Major;
            }
                
            if (IsCollectableEvent)
            {
                OnCollectableEvent?.Invoke();
            }
            InvokeEventModelViewChanged();
        }
    }
}
