/*
 * Drives one choice button of a game event dialog: the model pairs the choice's display index with
 * its choice asset, and the parent event view model supplies the event instance. The first Set
 * subscribes to the parent's leader-hover event; from then on, hovering a leader marks the choice
 * as suggested when that leader highlights it, and raises the suggestion start or end event.
 * Bindings compute cost, influence, conditions, token and localized description from the asset,
 * using the event's quest as context or, failing that, the event itself. A click selects the
 * choice on the event and may start the unrest onboarding sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PC.Conditions;
using PC.Effects;
using PC.GameEvents;
using PC.Interface.Widgets.CarouselItems;
using PC.Onboarding;
using PC.Tokens;
using PC.Widgets.Resources;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using VM;
using VM.MVVM;
using Zenject;
using PC.Citizens;
using PC.Extensions;
using UnityEngine.Serialization;

namespace PC
{
    /// <summary>
    /// Bundles an event instance with one of its choice assets, so that a single bound value
    /// carries both.
    /// </summary>
    [JsonIgnoreSerialization]
    public class PCEventWithChoiceAsset
    {
        public PCGameEventInstance EventInstance;
        public PCGameEventChoiceAsset ChoiceAsset;
    }

    /// <summary>
    /// The model key is the choice's display index, shown by ChoiceIndex; the model value is the
    /// choice asset, which ChoiceCost and ChoiceInfluenceCost check for null.
    /// </summary>
    public class PCGameEventChoiceViewModel : MVVMGenericDefaultViewModel<KeyValuePair<int, PCGameEventChoiceAsset>>
    {
        #region Dependencies

        /// <summary>
        /// Inspector-assigned parent; it must be set before the first Set, which subscribes to its
        /// hover event, and nearly every binding reads its Event.
        /// </summary>
        [SerializeField] private PCGameEventViewModel GameEventViewModel;
        [Inject] private PCResourceSet.Factory ResourceSetFactory;
        [Inject] private PCTokensManager TokensManager;
        [Inject] private PCOnboardingSequenceManager OnboardingSequenceManager;

        #endregion

        private bool LeaderHovered;
        private bool ChoiceSuggested;
        /// <summary>
        /// Guards CheckEventSubscription, so repeated Set calls attach the hover handler only once.
        /// </summary>
        private bool Subscribed;

        /// <summary>
        /// Optional inspector event, fired only when a hovered leader suggests this choice; the
        /// truthiness test skips it when nothing is assigned.
        /// </summary>
        [SerializeField] private MVVMBindEvent FeedbackChoiceEvent;
        public Color SuggestionColor;
        public PCCitizenLeader SuggestionLeader;
        public event Action EventChoiceSuggestionStart;
        public event Action EventChoiceSuggestionEnd;
        

        public override void Set(KeyValuePair<int, PCGameEventChoiceAsset> gameEventChoiceAssetWithIndex)
        {
            base.Set(gameEventChoiceAssetWithIndex);
            CheckEventSubscription();
        }

        private void CheckEventSubscription()
        {
            if (Subscribed)
            {
                return;
            }

            GameEventViewModel.EventLeaderHovered += OnEventLeaderHovered;
            Subscribed = true;
        }

        /// <summary>
        /// On hover, asks the parent's currently hovered leader whether it highlights this choice
        /// for the current event. On unhover, the &amp;&amp; short-circuits, so ChoiceSuggested
        /// becomes false without reading the leader, and the end event fires.
        /// </summary>
        private void OnEventLeaderHovered(bool hover)
        {
            LeaderHovered = hover;

            ChoiceSuggested = LeaderHovered &&
                              GameEventViewModel.CurrentlyHoveredLeaderViewModel.Leader.GetHighlightedChoices(GameEventViewModel.Event)
                                  .Contains(Model.Value);
            if (ChoiceSuggested)
            {
                EventChoiceSuggestionStart?.Invoke();
            }
            else
            {
                EventChoiceSuggestionEnd?.Invoke();
            }
        }

        /// <summary>
        /// Unlike the hover handler above, this variant also records the leader and its tribe's
        /// main color as the suggestion tint before raising the start event.
        /// </summary>
        public void OnEventLeaderHoverStart(PCCitizenLeader leader)
        {
            ChoiceSuggested = leader.GetHighlightedChoices(GameEventViewModel.Event).Contains(Model.Value);
            if (ChoiceSuggested)
            {
                SuggestionColor = leader.Tribe.MainColor;
                SuggestionLeader= leader;
                EventChoiceSuggestionStart?.Invoke();
                if (FeedbackChoiceEvent)
                {
                    FeedbackChoiceEvent.InvokeEvent();
                }
            }
            else
            {
                EventChoiceSuggestionEnd?.Invoke();
            }
        }
        
        /// <summary>
        /// Raises only the end event; ChoiceSuggested and SuggestionLeader keep their last values.
        /// </summary>
        public void OnEventLeaderHoverStop()
        {
            EventChoiceSuggestionEnd?.Invoke();
        }

        /// <summary>
        /// Allocates a new pairing on every read.
        /// </summary>
        [MVVMBiding] public PCEventWithChoiceAsset EventWithChoice => new PCEventWithChoiceAsset
        {
            ChoiceAsset = Model.Value, EventInstance = GameEventViewModel.Event
        };

        /// <summary>
        /// Translates the choice's body key using the context the event holds for this particular
        /// choice asset.
        /// </summary>
        [MVVMBiding]
        public string ChoiceAssetDescription =>
            Model.Value.Data.BodyLocalizationKey.GetTranslationFromId(null, context: GameEventViewModel.Event.ChoicesContext[Model.Value]);

        [MVVMBiding] public string ChoiceIndex => $"{Model.Key}";

        [MVVMBiding]
        public bool IsSuggested => ChoiceSuggested;

        [MVVMBiding]
        public PCGameEventChoiceAsset EventChoiceAsset => Model.Value;

        [MVVMBiding] public PCGameEventViewModel EventViewModel => GameEventViewModel;

        /// <summary>
        /// Created lazily by the ChoiceCost getter, reused across reads, and destroyed in
        /// OnDestroy.
        /// </summary>
        private PCResourceSet _ChoiceCost;

        [MVVMBiding]
        public PCResourceSet ChoiceCost
        {
            // Rebuilds the same set on every read: it clears the set, then adds each resource
            // amount the asset computes for the context. A caller holding the returned set will
            // see it change on the next read.
            get
            {
                if (Model.Value == null)
                {
                    return null;
                }
                
                // This is Unity's object test, so a destroyed set is recreated just like a missing
                // one.
                if (!_ChoiceCost)
                {
                    _ChoiceCost = ResourceSetFactory.Create();
                }

                _ChoiceCost.ClearSet();

                // The event's quest is the preferred context, with the event itself as the
                // fallback when GetQuest returns null; ChoiceInfluenceCost follows the same rule.
                IConditionContext conditionContext = GameEventViewModel.Event.GetQuest();

                conditionContext ??= GameEventViewModel.Event;

                foreach (var resourceAmount in Model.Value.GetResourceAmountById(conditionContext))
                {
                    _ChoiceCost.AddResource(resourceAmount.Key, resourceAmount.Value);
                }

                return _ChoiceCost;
            }
        }

        [MVVMBiding] public bool HasInfluenceCost => ChoiceInfluenceCost > 0;

        [MVVMBiding] public string ChoiceInfluenceString => $"{ChoiceInfluenceCost}";

        /// <summary>
        /// A null choice asset yields 0, which makes HasInfluenceCost false and
        /// ChoiceInfluenceString "0".
        /// </summary>
        [MVVMBiding] public int ChoiceInfluenceCost =>
            Model.Value == null ? 0 : Model.Value.GetInfluenceAmountById((IConditionContext)GameEventViewModel.Event.GetQuest() ??
                                                                         GameEventViewModel.Event);

        /// <summary>
        /// Clears the supporting tribes and the suggestion leader, so a re-enabled view starts with
        /// none.
        /// </summary>
        private void OnDisable()
        {
            ResetLeaderTribesThatSupportThisChoice();
        }

        /// <summary>
        /// The resource set was created by this view model's ChoiceCost getter, so it is destroyed
        /// here along with the view model.
        /// </summary>
        private void OnDestroy()
        {
            if (_ChoiceCost)
            {
                DestroyImmediate(_ChoiceCost);
            }
        }

        public void ResetLeaderTribesThatSupportThisChoice()
        {
            // Empties the current list in place rather than replacing it, so anything holding that
            // list reference sees it empty.
            LeaderTribesThatSupportThisChoice.Clear();
            SuggestionLeader = null;
        }

        /// <summary>
        /// Collects every other active leader whose highlighted choices for this event include this
        /// one, then appends the hovered tribe last, even if its own leader does not highlight the
        /// choice. Example: with tribes A, B and C active, B hovered, and A and B highlighting this
        /// choice, the result is [A, B], because B is skipped in the loop and added at the end.
        /// </summary>
        public void SetLeaderTribesThatSupportThisChoice(PCCitizenTribe hoveredLeadersTribe)
        {
            var leaderTribesThatSupportThisChoice = new List<PCCitizenTribe>();
            foreach (var activeLeader in EventViewModel.ActiveTribeLeaders)
            {
                if (activeLeader.Tribe != hoveredLeadersTribe &&
                    activeLeader.GetHighlightedChoices(EventViewModel.Event).Contains(Model.Value))
                {
                    leaderTribesThatSupportThisChoice.Add(activeLeader.Tribe);
                }
            }

            leaderTribesThatSupportThisChoice.Add(hoveredLeadersTribe);

            LeaderTribesThatSupportThisChoice = leaderTribesThatSupportThisChoice;
        }

        private List<PCCitizenTribe> _LeaderTribesThatSupportThisChoice = new List<PCCitizenTribe>();

        [MVVMBiding]
        public List<PCCitizenTribe> LeaderTribesThatSupportThisChoice
        {
            get { return _LeaderTribesThatSupportThisChoice; }
            set { _LeaderTribesThatSupportThisChoice = value; }
        }

        [MVVMBiding]
        public List<KeyValuePair<PCGameEventInstance, PCConditionDescription>> EventConditions
        {
            get
            {
                // Builds a new list on every read, pairing each of the choice's condition
                // descriptions with the current event instance.
                var conditions = new List<KeyValuePair<PCGameEventInstance, PCConditionDescription>>();
                foreach (var conditionDescription in EventChoiceAsset.ConditionDescriptionsReadOnly)
                {
                    conditions.Add(new KeyValuePair<PCGameEventInstance, PCConditionDescription>(GameEventViewModel.Event,
                        conditionDescription));
                }

                return conditions;
            }
        }

        [MVVMBiding]
        public bool HasCost
        {
            get
            {
                // Each read of ChoiceCost clears and rebuilds the set; a null asset and an empty
                // set both mean no cost.
                if (ChoiceCost == null || ChoiceCost.IsEmpty())
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Selects the choice on the event first, then scans its effects; each effect with id
        /// "add_unrest" makes its own call to trigger the unrest sequence, so two such effects make
        /// two calls.
        /// </summary>
        public void EventChoiceButtonClick()
        {
            GameEventViewModel.Event.SelectChoice(Model.Value);
            foreach (var effectDescription in Model.Value.EffectDescriptionsReadOnly)
            {
                if (effectDescription.Effect.EffectId == "add_unrest")
                {
                    OnboardingSequenceManager.GetState().TryTriggerSequenceById(PCDataOnboardingSequenceTuple.EStartingIDKey.Seq_Unrest);
                }
            }
        }

        [MVVMBiding]
        public bool GrantsToken =>
            Model.Value.EffectDescriptionsReadOnly.ToList().Find(e => e.Effect is PCEffectCityModuleAddToken) != null;

        [MVVMBiding]
        public PCToken Token
        {
            get
            {
                var effectDescription = Model.Value.EffectDescriptionsReadOnly.ToList()
                    .Find(e => e.Effect is PCEffectCityModuleAddToken);
                if (effectDescription == null)
                {
                    return null;
                }
                // The effect's first parameter is used as the token id in the tokens manager
                // state; an unknown id is logged and yields null.
                var effectParameters = effectDescription.Values;
                if (!TokensManager.GetState().TokenByID.TryGetValue(effectParameters[0],
                    out PCToken token))
                {
                    Debug.LogError("No Token: " + effectParameters[0]);
                    return null;
                }

                return token;
            }
        }

        public void ShowOnboardingEmblems()
        {
            // Acts only while the current onboarding sequence is Seq_Events_DialogueOptions; with
            // no active leaders, the tribe passed on is null.
            if (OnboardingSequenceManager.GetState().CurrentSequence != null &&
                OnboardingSequenceManager.GetState().CurrentSequence.OnboardingSequence.ID ==
                "Seq_Events_DialogueOptions")
            {
                var firstTribe = EventViewModel.ActiveTribeLeaders.FirstOrDefault();
                SetLeaderTribesThatSupportThisChoice(firstTribe?.Tribe);
                EventChoiceSuggestionStart?.Invoke();
            }
        }

        public void HideOnboardingEmblems()
        {
            // The end event is raised only while the current sequence is Seq_Events_Emblems.
            if (OnboardingSequenceManager.GetState().CurrentSequence != null &&
                OnboardingSequenceManager.GetState().CurrentSequence.OnboardingSequence.ID == "Seq_Events_Emblems")
            {
                EventChoiceSuggestionEnd?.Invoke();
            }
        }

        /// <summary>
        /// Starts from a fixed default tint, then collects the tribes of all active leaders that
        /// highlight this choice, with no hovered tribe excluded. The tint switches to the first
        /// tribe's main color when there is one; otherwise SuggestionLeader is cleared. The start
        /// event fires in both cases.
        /// </summary>
        public void ShowEmblemsOnChoiceHover()
        {
            SuggestionColor = new Color(0.25882354f, 0.25490198f, 0.25882354f);
            var leaderTribesThatSupportThisChoice = new List<PCCitizenTribe>();
            foreach (var activeLeader in EventViewModel.ActiveTribeLeaders)
            {
                if (activeLeader.GetHighlightedChoices(EventViewModel.Event).Contains(Model.Value))
                {
                    leaderTribesThatSupportThisChoice.Add(activeLeader.Tribe);
                }
            }

            LeaderTribesThatSupportThisChoice = leaderTribesThatSupportThisChoice;

            if (!LeaderTribesThatSupportThisChoice.IsNullOrEmpty() &&
                leaderTribesThatSupportThisChoice.FirstOrDefault() != null)
            {
                var firstLeaderTribeColor = leaderTribesThatSupportThisChoice.FirstOrDefault().MainColor;
                SuggestionColor = firstLeaderTribeColor;
            }
            else
            {
                SuggestionLeader = null;
            }

            EventChoiceSuggestionStart?.Invoke();
        }
    }
}
