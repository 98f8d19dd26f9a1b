/*
 * Exposes one tribe leader to bound UI: leader and tribe text, images, ideologies, traits, advice
 * for the current game event, the relation colour toward a selected tribe, and state for the
 * leader carousel and leader change. Set swaps the model. It releases the previous leader's
 * character images, loads the new one's, and re-subscribes to the comments manager so that a
 * change in snippet activation raises a model-view change. UI callbacks set the pointer-over and
 * carousel-centered flags, and these flags decide which buttons and descriptions show. OnEnable
 * and OnDisable load and release the images again, so they are held only while the component is
 * active.
 */
using Junkhive.Audio;
using PC.Actors;
using PC.Citizens;
using PC.Conditions;
using PC.Extensions;
using PC.GameEvents;
using PC.Hyperlinks;
using PC.Laws;
using PC.Traits;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using VM;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
    [MVVMBiding]
    public class PCCitizenTribeLeaderViewModel : MVVMGenericDefaultViewModel<PCCitizenLeader>
    {
        [SerializeField]
        private UnityEvent<int> EventLeaderClickedOnCarousel;

        [Inject]
        private PCCitizenLeadersCommentsManager LeadersCommentsManager;

        [Inject]
        private VMColorLibrary ColorLibrary;

        [Inject]
        private PCHyperlinkManager HyperlinkManager;

        public PCGameEventInstance Event
        {
            get => _Event;
            set
            {
                _Event = value;
                InvokeEventModelViewChanged();
            }
        }

        [SerializeField]
        private VMEventVoid CoreEventTribeLeaderChangedByPlayer;

        private PCGameEventInstance _Event;

        private bool RegisteredToLeaderCommentsManager;
        private bool IsPointerOverToggle;

        /// <summary>
        /// A null model is ignored and the current one is kept. The old leader's images are
        /// released only when a different leader replaces it and the old leader has an actor.
        /// </summary>
        public override void Set(PCCitizenLeader model)
        {
            if (!model)
            {
                return;
            }

            if (Model && Model != model && Model.Actor)
            {
                Model.Actor.Actor.Asset.ReleaseImages(this);
            }

            if (model && model.Actor)
            {
                model.Actor.Actor.Asset.LoadCharacterImages(this);
            }

            base.Set(model);

            // Removing before adding keeps a single Refresh subscription however many times Set is
            // called.
            LeadersCommentsManager.GetState().EventNonSerializedCommentSnippetActivationChanged -= Refresh;
            LeadersCommentsManager.GetState().EventNonSerializedCommentSnippetActivationChanged += Refresh;
        }

        private void Refresh(bool a)
        {
            InvokeEventModelViewChanged();
        }

        public PCCitizenTribeViewModel TribeViewModel { get; set; }

        /// <summary>
        /// True only when a snippet is active and belongs to another tribe; with no active snippet
        /// it is false.
        /// </summary>
        [MVVMBiding]
        public bool IsOtherLeaderCurrentlySpeaking => LeadersCommentsManager.GetState().GetActiveSnippet() != null && LeadersCommentsManager.GetState().GetActiveSnippet().Tribe != Tribe;

        [MVVMBiding]
        public PCCitizenIdeologyInstance MainIdeologyInstance => Tribe.TribeIdeologyManager.GetMainIdeology();

        [MVVMBiding]
        public PCCitizenIdeologyInstance SecondaryIdeologyInstance => Tribe.TribeIdeologyManager.GetSecondaryIdeology();

        [MVVMBiding]
        public PCCitizenTribe Tribe => Model?.Tribe;

        [MVVMBiding]
        public string UnrestValueDescription => LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_UnrestHeaderWithLink.GetTranslationFromId() + ": " + Tribe.TribeUnrest.GetCurrentUnrestValueDescriptiveLabel();

        public PCCitizenTribe CurrentlySelectedTribe { get; set; }

        [MVVMBiding]
        public string TribeName => Model.Tribe == null ? LocalizationStaticKeys.CITIZEN_NoTribe.GetTranslationFromId() : Model.Tribe.GetName();

        [MVVMBiding]
        public PCCitizenLeader Leader => Model;

        [MVVMBiding]
        public string LeaderName => Model?.Name ?? "";

        [MVVMBiding]
        public string LeaderFluffDescription => Model.Fluff;

        [MVVMBiding]
        public string TribeFluffDescription => Tribe.GetDescription();

        /// <summary>
        /// Pairs the hyperlink found under the fixed id "H6" with this tribe's id. The pair has the
        /// same shape as the model of PCContextHyperlinkViewModel.
        /// </summary>
        [MVVMBiding]
        public KeyValuePair<PCHyperlinkAsset, string> ContextHyperlink => new KeyValuePair<PCHyperlinkAsset, string>(HyperlinkManager.GetHyperlinkById("H6"), Tribe.GetId());

        [MVVMBiding]
        public string LeaderTitle => Model?.Title ?? "";

        [MVVMBiding]
        public Sprite LeaderPortrait => Leader?.Icon;

        [MVVMBiding]
        public Sprite LeaderImage => Leader?.CharacterImage;

        [MVVMBiding]
        public Color TribeColor => Tribe?.MainColor ?? Color.white;

        /// <summary>
        /// Null when there is no leader; otherwise traits flagged HideInTribeSummary are left out.
        /// </summary>
        [MVVMBiding]
        public List<PCTraitInstance> LeaderTraits => Leader?.GetTraits().Where(t => !t.HideInTribeSummary).ToList();

        /// <summary>
        /// Joins the favored advice lines with a newline between each pair and none before the
        /// first. For example, ["A","B"] gives "A", newline, "B", and an empty list gives "".
        /// </summary>
        [MVVMBiding]
        public string AdviceText
        {
            get
            {
                string result = "";
                int counter = 0;
                List<string> advices = GetFavoredAdvices();
                foreach (string item in advices)
                {
                    if (counter > 0)
                    {
                        result += System.Environment.NewLine;
                    }
                    result += item;
                    counter++;
                }
                return result;
            }
        }

        /// <summary>
        /// Keeps only the advices at the same level as the first one returned. If the leader gives
        /// [High X, Low Y, High Z], the result is [X, Z]. Null or empty advice gives an empty list.
        /// </summary>
        private List<string> GetFavoredAdvices()
        {
            List<PCCitizenLeader.Advice> advices = Leader.GiveAdvicesAbout(Event);
            if (advices == null || advices.Count <= 0)
            {
                return new List<string>();
            }
            PCCitizenLeader.Advice.ELevel firstAdviceLevel = advices[0].Level;
            return advices.Where(advice => advice.Level == firstAdviceLevel)
                            .Select(advice => advice.Text)
                            .ToList();
        }

        [MVVMBiding]
        public string LeaderFluff => Leader.Fluff;

        /// <summary>
        /// A tribe never reports a relation with itself; otherwise the selected tribe is looked up
        /// in this tribe's relation map.
        /// </summary>
        private bool TryGetRelation(out PCCitizenTribeRelation relation)
        {
            relation = null;
            return Tribe != CurrentlySelectedTribe && Tribe.GetRelations().TryGetValue(CurrentlySelectedTribe, out relation);
        }

        [MVVMBiding]
        public bool HasRelation => TryGetRelation(out var relation);

        /// <summary>
        /// Rounds the relation value, maps it to a level, and looks up a colour named "PCColorMood"
        /// plus level + 1, so level 2 becomes "PCColorMood3". Magenta is returned when there is no
        /// relation or no colour with that name.
        /// </summary>
        [MVVMBiding]
        public Color GetRelationColor
        {
            get
            {
                if (TryGetRelation(out var relation))
                {
                    var relationLevel = relation.GetRelationLevel(Mathf.RoundToInt(relation.GetValue()));

                    if (ColorLibrary.TryGetColor("PCColorMood" + (relationLevel + 1).ToString(), out VMColorAsset colorAsset))
                    {
                        return colorAsset.GetMainVariant().Color;
                    }
                }
                return Color.magenta;
            }
        }

        /// <summary>
        /// Null when no event is set or the event has no quest.
        /// </summary>
        [MVVMBiding]
        public PCLaw GetRequestedLaw => !Event || Event.Quest == null ? null : Event.Quest.RequestedLaw;

        [MVVMBiding]
        public bool IsCenteredOnCarousel { get; set; }

        /// <summary>
        /// Shown only while the pointer is over the toggle, when this leader is not already the
        /// tribe leader, and when it is not centered on the carousel.
        /// </summary>
        [MVVMBiding]
        public bool ShowAdditionalChangeLeaderButton => IsPointerOverToggle && Tribe.TribeLeader != Model && !IsCenteredOnCarousel;

        [MVVMBiding]
        public bool ShowLeaderDescription => IsCenteredOnCarousel || IsPointerOverToggle;

        /// <summary>
        /// Sends listeners this leader's index in the tribe's leader pool, fetched with true.
        /// IndexOf gives -1 if the leader is not in that pool.
        /// </summary>
        public void OnLeaderClickedOnCarousel()
        {
            int leaderIndex = Model.Tribe.TribeLeaderManager.GetLeadersPool(true).IndexOf(Model);
            EventLeaderClickedOnCarousel?.Invoke(leaderIndex);
        }

        public void OnLeaderToggleOnCarousel(bool toggle)
        {
            IsCenteredOnCarousel = toggle;
            InvokeEventModelViewChanged();
        }

        /// <summary>
        /// The core event fires only when the change succeeds and the event asset is assigned.
        /// </summary>
        public void OnChangeLeaderButtonClick()
        {
            if (Tribe.TribeLeaderManager.TryChangeTribeLeader(Model) && CoreEventTribeLeaderChangedByPlayer != null)
            {
                CoreEventTribeLeaderChangedByPlayer.Invoke();
            }
        }

        public void OnLeaderCandidatePointerEnter(bool enter)
        {
            IsPointerOverToggle = enter;
            InvokeEventModelViewChanged();
        }

        /// <summary>
        /// Together with OnEnable and Set, this ensures character images are held only while this
        /// view is active.
        /// </summary>
        private void OnDisable()
        {
            if (Model && Model.Actor)
            {
                Model.Actor.Actor.Asset.ReleaseImages(this);
            }
        }
        private void OnEnable()
        {
            if (Model && Model.Actor)
            {
                Model.Actor.Actor.Asset.LoadCharacterImages(this);
            }
        }
    }
}
