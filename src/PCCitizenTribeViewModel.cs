/*
 * Binds one citizen tribe to the UI as a view model. It exposes the tribe's population, unrest,
 * skills, needs, statuses and leaders as bound properties, and it plays portrait animations by
 * comparing new counts against remembered baselines. Set takes the tribe, seeds those baselines
 * and hooks tribe and manager events, and OnDestroy unhooks them. A law being inspected is kept
 * with a working set of chosen tribes, which feeds the law-state checks. Expedition availability
 * is delegated to AvailableCitizensForExpeditionsChecker, whose tribe, handler and cached
 * expeditor counts are pushed in by Set and by this class's setters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using JetBrains.Annotations;
using PC.Citizens;
using PC.Onboarding;
using UnityEngine;
using Zenject;
using VM.MVVM;
using System.Runtime.CompilerServices;
using PC.Citizens.Needs;
using Sirenix.Utilities;
using UnityEngine.Events;
using PC.Extensions;
using PC.Laws;
using VM;


namespace PC
{
    /// <summary>
    /// The generic base holds the tribe as Model, and every bound property below reads from it, so
    /// Set must run before the UI reads any of them.
    /// </summary>
    [MVVMBiding]
    public class PCCitizenTribeViewModel : MVVMGenericDefaultViewModel<PCCitizenTribe>
    {
        [Inject] private PCCitizenManager CitizenManager;
        [Inject] private PCCitizenNeedsDataManager NeedsDataManager;
        [Inject] private PCOnboardingSequenceManager OnboardingSequenceManager;
        [Inject] public PCCitizenLeadersCommentsManager LeadersCommentsManager;
        [Inject] private PCCitizenInfluenceManager CitizenInfluenceManager;

        private List<PCCitizenTribeNeedModelView> _Needs = new List<PCCitizenTribeNeedModelView>();

        private PCLaw InspectedLaw;

        [MVVMBiding]
        public bool ShowLeaderAvatarSpecificObjects { get; set; }

        [MVVMBiding]
        public bool ShowTribeInfoSpecificObjects => !ShowLeaderAvatarSpecificObjects;

        /// <summary>
        /// The flag is stored inverted, so passing true hides the leader-avatar objects and shows
        /// the tribe-info objects, since ShowTribeInfoSpecificObjects is always its negation.
        /// </summary>
        public void ToggleShowLeaderAvatarSpecificObjects(bool active)
        {
            ShowLeaderAvatarSpecificObjects = !active;
            InvokeEventModelViewChanged();
        }


        /// <summary>
        /// These fields are baselines that the animation handlers diff against; each handler
        /// computes a delta from its baseline and then moves the baseline to the new value.
        /// </summary>
        private int PreviousUnrestValue;
        private int PreviousCitizenCount;
        private int PreviousInfluence;
        private int CitizenToAddCount;

        /// <summary>
        /// When this is false, Set skips subscribing the unrest, citizen-count and influence
        /// animation handlers, so none of the portrait animations fire.
        /// </summary>
        [SerializeField] private bool CallNotificationsForPortraitAnimations;
        [SerializeField] private UnityEvent<int> EventStartUnrestAnimation;
        [SerializeField] private UnityEvent<int> EventStartCitizenAnimation;
        [SerializeField] private UnityEvent<int> EventStartInfluenceAnimation;
        [SerializeField] private UnityEvent EventStartAppearPortraitAnimation;
        [SerializeField] public UnityEvent EventStartDisappearPortraitAnimation;

        /// <summary>
        /// Each remove-then-add pair below leaves exactly one subscription per handler, even when
        /// Set is called again for the same model.
        /// </summary>
        public override void Set(PCCitizenTribe model)
        {
            ShowLeaderAvatarSpecificObjects = true;
            base.Set(model);

            // The citizen baseline is seeded only while it is still zero, because
            // StartAddCitizansAnimation ignores every change while the baseline is zero.
            if (Tribe != null && PreviousCitizenCount == 0)
            {
                PreviousCitizenCount = Tribe.TribeCitizensManager.GetTotalCitizensCount();
            }

            // The influence baseline, by contrast, is reset on every Set.
            PreviousInfluence = CitizenInfluenceManager.Influence;

            if (CallNotificationsForPortraitAnimations)
            {
                model.TribeUnrest.EventUnrestChanged -= StartUnrestValueAnimation;
                model.TribeUnrest.EventUnrestChanged += StartUnrestValueAnimation;

                model.EventCitizenCountChanged -= StartAddCitizensAnimation;
                model.EventCitizenCountChanged += StartAddCitizensAnimation;

                CitizenInfluenceManager.EventNonSerializedInfluenceChanged -= StartInfluenceAnimation;
                CitizenInfluenceManager.EventNonSerializedInfluenceChanged += StartInfluenceAnimation;
            }

            model.EventCitizenCountChanged -= Refresh;
            model.EventCitizenCountChanged += Refresh;
            CitizenManager.GetState().EventFreeCitizenCountChanged -= InvokeEventModelViewChanged;
            CitizenManager.GetState().EventFreeCitizenCountChanged += InvokeEventModelViewChanged;

            // Points the expedition checker at the same tribe, so its idle-citizen checks follow
            // this view model.
            AvailableCitizensForExpeditionsChecker.Tribe = Model;
        }

        private void Awake()
        {
            EventStartAppearPortraitAnimation?.Invoke();
        }

        /// <summary>
        /// Clears the UnityEvents and unhooks the handlers. The free-citizen and influence handlers
        /// are removed before the null check because they live on managers rather than on the
        /// model.
        /// </summary>
        private void OnDestroy()
        {
            CitizenManager.GetState().EventFreeCitizenCountChanged -= InvokeEventModelViewChanged;
            CitizenInfluenceManager.EventNonSerializedInfluenceChanged -= StartInfluenceAnimation;

            EventStartUnrestAnimation = null;
            EventStartCitizenAnimation = null;
            EventStartInfluenceAnimation = null;
            EventStartAppearPortraitAnimation = null;
            EventStartDisappearPortraitAnimation = null;

            // Without a model there are no tribe-level subscriptions left to remove.
            if (Model is null) return;
            if (Model.TribeUnrest is not null)
            {
                Model.TribeUnrest.EventUnrestChanged -= StartUnrestValueAnimation;
            }

            Model.EventCitizenCountChanged -= Refresh;
            Model.EventCitizenCountChanged -= StartAddCitizensAnimation;

            Model = null;
        }

        public void RefreshViewModel() => InvokeEventModelViewChanged();

        private void Refresh(PCCitizenTribe tribe) => InvokeEventModelViewChanged();

        /// <summary>
        /// The view is refreshed on every unrest event, but the animation only plays for a real
        /// change on this view model's own tribe. For example, a baseline of 30 and a new value of
        /// 45 invoke the event with 15. The onboarding trigger is attempted on each such change
        /// while unrest is 40 or more.
        /// </summary>
        private void StartUnrestValueAnimation(PCCitizenTribe tribe, int unrestValue)
        {
            InvokeEventModelViewChanged();
            if (unrestValue == PreviousUnrestValue || tribe != Model) return;
            EventStartUnrestAnimation?.Invoke(unrestValue - PreviousUnrestValue);
            PreviousUnrestValue = unrestValue;

            if (unrestValue >= 40)
            {
                OnboardingSequenceManager.GetState()
                    .TryTriggerSequenceById(PCDataOnboardingSequenceTuple.EStartingIDKey.E40UnrestTribe, false);
            }
        }

        /// <summary>
        /// The delta goes to both the animation event and CitizenToAddCount, which
        /// CitizenAmountToAdd formats. For example, a baseline of 12 and a new count of 15 give 3,
        /// which is shown as "+3".
        /// </summary>
        private void StartAddCitizensAnimation(PCCitizenTribe tribe)
        {
            int citizenCountToAdd = tribe.TribeCitizensManager.GetTotalCitizensCount();

            if (citizenCountToAdd == PreviousCitizenCount || PreviousCitizenCount == 0) return;

            CitizenToAddCount = citizenCountToAdd - PreviousCitizenCount;
            EventStartCitizenAnimation?.Invoke(CitizenToAddCount);
            PreviousCitizenCount = citizenCountToAdd;
        }

        /// <summary>
        /// The baseline is updated before the early return, so gains that are skipped are not
        /// carried over to the next event. The global gain is taken as a fraction of total growth
        /// and scaled by this tribe's partial growth. For example, influence going from 100 to 110
        /// with growth 20 and a share of 5 gives 0.5 * 5 = 2.5, which Math.Round's default to-even
        /// rounding turns into 2.
        /// </summary>
        private void StartInfluenceAnimation()
        {
            if (!Model) return;
            int influence = CitizenInfluenceManager.Influence;
            int influenceToAdd = influence - PreviousInfluence;
            float influenceShare = CitizenInfluenceManager.GetPartialInfluenceGrowthFromTribe(Model);
            PreviousInfluence = influence;
            if (influenceToAdd <= 0 || influenceShare <= 0) return;
            float growthShare = influenceToAdd / (float)CitizenInfluenceManager.GetInfluenceGrowth();
            EventStartInfluenceAnimation?.Invoke((int)Math.Round(growthShare * influenceShare));
        }

        /// <summary>
        /// Exposes the view model itself as a bound value, so bindings can pass it on.
        /// </summary>
        [MVVMBiding] public PCCitizenTribeViewModel TribeViewModel => this;

        /// <summary>
        /// Copies the law's selected tribes into ChosenTribesInLaw as a working set that
        /// Select/Deselect edit; the law's own SelectedTribes is only read. A null law leaves the
        /// set empty.
        /// </summary>
        public void SetInspectedLaw(PCLaw law)
        {
            InspectedLaw = law;
            ChosenTribesInLaw.Clear();
            if (InspectedLaw != null)
            {
                ChosenTribesInLaw.AddRange(InspectedLaw.SelectedTribes);
            }
            InvokeEventModelViewChanged();
        }

        /// <summary>
        /// A write-only setter that lets a binding assign the inspected law.
        /// </summary>
        public PCLaw InspectedLawSetter
        {
            set { SetInspectedLaw(value); }
        }

        /// <summary>
        /// Does nothing unless the inspected law exists and is per-tribe. selectionChanged is
        /// computed before the set is edited, so adding a tribe that is already chosen counts as no
        /// change.
        /// </summary>
        private void UpdateSelectionInLaw(PCCitizenTribe tribe, bool selected)
        {
            if (!InspectedLaw || !InspectedLaw.IsPerTribe) return;

            bool selectionChanged = ChosenTribesInLaw.Contains(tribe) != selected;
            if (selected)
            {
                ChosenTribesInLaw.Add(tribe);
            }
            else
            {
                ChosenTribesInLaw.Remove(tribe);
            }

            // The non-short-circuit | evaluates both sides. The view refreshes when membership
            // changed or when the chosen set now implies an establish, retrieval or suspension.
            if (LawStateChanged | selectionChanged)
            {
                InvokeEventModelViewChanged();
            }
        }

        public void SelectTribe(PCCitizenTribe tribe) => UpdateSelectionInLaw(tribe, true);

        public void DeselectTribe(PCCitizenTribe tribe) => UpdateSelectionInLaw(tribe, false);

        /// <summary>
        /// The working selection for the inspected law; a HashSet, so selecting the same tribe
        /// twice keeps one entry.
        /// </summary>
        private HashSet<PCCitizenTribe> ChosenTribesInLaw = new HashSet<PCCitizenTribe>();

        /// <summary>
        /// This and the following law-state properties dereference InspectedLaw without a null
        /// check, so they are only valid while a law is being inspected.
        /// </summary>
        private bool IsEstablish =>
            ChosenTribesInLaw.Any() && !InspectedLaw.Established;

        private bool IsRetrieval =>
            ChosenTribesInLaw.Any() && InspectedLaw.IsSuspended;

        /// <summary>
        /// Suspension means an established, active law whose chosen set has been emptied.
        /// </summary>
        private bool IsSuspension =>
            InspectedLaw.Established && !InspectedLaw.IsSuspended
                                     && !ChosenTribesInLaw.Any();

        private bool LawStateChanged => IsEstablish || IsRetrieval || IsSuspension;

        /// <summary>
        /// Compares the working set against the law's saved SelectedTribes for this view model's
        /// own tribe only.
        /// </summary>
        private bool TribeWasSelected => !LawEstablishedWithTribe &&
                                         ChosenTribesInLaw.Contains(Model);

        private bool TribeWasUnselected => LawEstablishedWithTribe &&
                                           !ChosenTribesInLaw.Contains(Model);

        private bool TribeSelectionChanged =>
            InspectedLaw.IsPerTribe && (TribeWasSelected || TribeWasUnselected ||
                                        LawStateChanged);

        /// <summary>
        /// The non-short-circuit &amp; means SelectedTribes.Contains runs even when the law is not
        /// per-tribe.
        /// </summary>
        private bool LawEstablishedWithTribe => InspectedLaw.IsPerTribe &
                                                InspectedLaw.SelectedTribes.Contains(Model);

        [MVVMBiding]
        public bool InspectedLawExists => InspectedLaw != null;


        /// <summary>
        /// True for a non-per-tribe law that is not in force, or when this tribe's selection or the
        /// law's state differs from what is saved.
        /// </summary>
        private bool RecountUnrest => !InspectedLaw.IsPerTribe && !InspectedLaw.IsLawInForce ||
                                      TribeSelectionChanged;

        [MVVMBiding]
        public Color Color => Color.black;

        [MVVMBiding]
        public PCCitizenTribe Tribe => Model;

        [MVVMBiding]
        public PCCitizenLeader TribeLeader => Model?.TribeLeader;

        [MVVMBiding]
        public string Population => Tribe.TribeCitizensManager.GetTotalCitizensCount().ToString();

        [MVVMBiding]
        public string IdleCitizenCountString => $"({Tribe.TribeCitizensManager.GetIdleCitizens(false).Count})";

        [MVVMBiding]
        public string MortalityCountString
        {
            get
            {
                // For example, 3 deaths this month give "(-3)", and zero deaths give an empty
                // string.
                int mortalityCount = Tribe.TribeCitizensManager.TotalCitizenDeathsInCurrentMonthCount;
                return mortalityCount > 0 ? $"(-{mortalityCount})" : "";
            }
        }

        [MVVMBiding]
        public string TribeName => Model.GetName();

        [MVVMBiding]
        public Color TribeColor => Model.MainColor;

        [MVVMBiding]
        public Sprite Logo => Model.EmblemIcon;

        [MVVMBiding]
        public bool HasLevelUp => Model.TribeExperience.CanLevelUp;

        [MVVMBiding]
        public bool TribeHasIssues
        {
            get
            {
                // Reports issues as soon as the per-status count collection for the tribe has any
                // entry; the second, repeated call looks for a positive count.
                return (CitizenManager.GetCitizenStatusCountsInTribeByStatus(Tribe, true).Count > 0
                       || CitizenManager.GetCitizenStatusCountsInTribeByStatus(Tribe, true)
                           .Values.Any(count => count > 0));
            }
        }

        [MVVMBiding] public bool HasIdleCitizen => Tribe.TribeCitizensManager.GetIdleCitizens(true).Count > 0;


        /// <summary>
        /// Without an inspected law the value is shown out of 100, for example "37/100"; with a
        /// law, both remaining branches show the bare number.
        /// </summary>
        [MVVMBiding]
        public string UnrestString => InspectedLaw == null ? Model.TribeUnrest.UnrestValue.ToString() + "/100" :
            RecountUnrest ? Model.TribeUnrest.UnrestValue.ToString() :
            Model.TribeUnrest.UnrestValue.ToString();

        [MVVMBiding]
        public PCCitizenTribeUnrest TribeUnrest => Model.TribeUnrest;

        /// <summary>
        /// Scales unrest to a fraction, for example 40 becomes 0.4.
        /// </summary>
        [MVVMBiding]
        public float TribeUnrestValue => 0.01f * Model.TribeUnrest.UnrestValue;

        [MVVMBiding]
        public string CitizenAmountToAdd
        {
            get
            {
                string citizensAmountToAdd = CitizenToAddCount.ToString();
                return "+" + citizensAmountToAdd;
            }
        }

        /// <summary>
        /// The hue runs from 60 degrees at unrest 0 down to 10 degrees at unrest 100, since each
        /// point of unrest removes half a degree; saturation and value stay fixed.
        /// </summary>
        [MVVMBiding]
        public Color UnrestColor => Color.HSVToRGB((60f - Model.TribeUnrest.UnrestValue / 2f) / 360f, 0.86f, 0.83f);

        [MVVMBiding]
        public List<PCCitizenTribeNeedModelView> Needs => _Needs;

        [MVVMBiding]
        public List<PCCitizenIdeology> Ideologies => CitizenManager.GetState().IdeologyById.Values.ToList();

        [MVVMBiding]
        public List<PCCitizenSkill> AllSkills => CitizenManager.GetState().SkillsById.Values.ToList();

        [MVVMBiding]
        public List<PCCitizenSkillInstance> TribeSkills => Tribe.GetSkills();

        /// <summary>
        /// Pairs every known skill asset with the tribe's instance of the same ID, or with null
        /// when the tribe lacks that skill. TribeSkills calls Tribe.GetSkills again on each
        /// iteration.
        /// </summary>
        [MVVMBiding]
        public List<(PCCitizenSkillAsset, PCCitizenSkillInstance)> Skills
        {
            get
            {
                List<(PCCitizenSkillAsset, PCCitizenSkillInstance)> skills =
                    new List<(PCCitizenSkillAsset, PCCitizenSkillInstance)>();

                foreach (var skill in AllSkills)
                {
                    var instance = TribeSkills.FirstOrDefault(skillInstance =>
                        skillInstance.GetSkill().Asset.Data.ID == skill.GetId());
                    skills.Add((skill.Asset, instance));
                }

                return skills;
            }
        }

        /// <summary>
        /// Flattens the status keys from each group counted in the positive-event category into one
        /// list; a status present in several groups appears once per group.
        /// </summary>
        [MVVMBiding]
        public List<PCCitizenStatusInstance> EventStatuses
        {
            get
            {
                List<Dictionary<PCCitizenStatusInstance, int>.KeyCollection> statusesKeysCollections =
                    NeedsDataManager.GetState().GetStatusesInCategoryCountByType(Tribe.Citizens,
                            PCDataCitizenStatusesCategoriesTuple.EType.PositiveEventStatus).Values.Select(instance => instance.StatusesCount.Keys)
                        .ToList();

                List<PCCitizenStatusInstance> statusesKeys = new List<PCCitizenStatusInstance>();

                foreach (Dictionary<PCCitizenStatusInstance, int>.KeyCollection statusesKeysCollection in
                         statusesKeysCollections)
                {
                    statusesKeys.AddRange(statusesKeysCollection);
                }

                return statusesKeys;
            }
        }

        /// <summary>
        /// Keeps the need assets whose ID appears in the tribe's HighNeedsIds and orders them by
        /// their position in that list.
        /// </summary>
        [MVVMBiding]
        public List<PCCitizenNeedAsset> HighNeeds
        {
            get
            {
                var highNeeds = Tribe.HighNeedsIds;
                return CitizenManager.NeedDataManager.NeedAssetSet.GetAssets()
                    .Where(asset => asset.Data.ID == highNeeds.FirstOrDefault(id => id == asset.Data.ID))
                    .OrderBy(element => highNeeds.IndexOf(element.Data.ID)).ToList();
            }
        }

        [MVVMBiding] public List<PCCitizenLeader> LeaderCandidates => Tribe.TribeLeaderManager.GetLeadersPool();

        /// <summary>
        /// Commits the first uncommitted experience tier to the chosen skill's ID. When no tier is
        /// pending, nothing is committed, but the view is still refreshed.
        /// </summary>
        public void LevelUpTribe(PCCitizenSkillAsset skillAsset)
        {
            if (!Tribe) return;

            Tribe.TribeExperience.FirstUncommittedExperienceTier?.Commit(skillAsset.Data.ID);
            InvokeEventModelViewChanged();
        }

        private Dictionary<PCCitizenTribe, int> _CachedExpeditorsFromExpeditionSetup { get; set; }

        /// <summary>
        /// The setter mirrors the value into the checker, so the tooltip and availability flag use
        /// the same counts, and then refreshes the view.
        /// </summary>
        public Dictionary<PCCitizenTribe, int> CachedExpeditorsFromExpeditionSetup
        {
            get => _CachedExpeditorsFromExpeditionSetup;
            set
            {
                _CachedExpeditorsFromExpeditionSetup = value;
                AvailableCitizensForExpeditionsChecker.CachedExpeditorsFromExpeditionSetup = value;
                InvokeEventModelViewChanged();
            }
        }

        [MVVMBiding] private PCBuildingFunctionModuleExpeditionHandler _ExpeditionHandler { get; set; }

        /// <summary>
        /// Like the cache above, the handler is mirrored into the checker before the view
        /// refreshes.
        /// </summary>
        [MVVMBiding]
        public PCBuildingFunctionModuleExpeditionHandler ExpeditionHandler
        {
            get => _ExpeditionHandler;
            set
            {
                _ExpeditionHandler = value;
                AvailableCitizensForExpeditionsChecker.ExpeditionHandler = value;
                InvokeEventModelViewChanged();
            }
        }

        /// <summary>
        /// The only checker instance for this view model; it holds no state of its own beyond what
        /// Set and the two setters push in.
        /// </summary>
        private AvailableCitizensForExpeditionsChecker AvailableCitizensForExpeditionsChecker = new();

        /// <summary>
        /// Picks the tooltip text according to whether a citizen is still free after the cached
        /// expeditors are counted.
        /// </summary>
        [MVVMBiding]
        public string ChooseForExpeditionTooltipDescription =>
            HasIdleCitizenInAdditionToCachedExpeditors
                ? LocalizationStaticKeys.RADIOPANEL_Expedition_ChooseTribeTooltip.GetTranslationFromId()
                : LocalizationStaticKeys.RADIOPANEL_Expedition_ChooseTribeNoIdleCitizensTooltip
                    .GetTranslationFromId();

        [MVVMBiding]
        public bool HasIdleCitizenInAdditionToCachedExpeditors =>
            AvailableCitizensForExpeditionsChecker.HasIdleCitizenInAdditionToCachedExpeditors;


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills propertyName with the calling member's name when it is omitted.
        /// </summary>
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Answers whether a tribe still has a citizen who can join an expedition, given the building
    /// handler and the per-tribe counts already cached from the expedition setup.
    /// </summary>
    [JsonIgnoreSerialization]
    public class AvailableCitizensForExpeditionsChecker
    {
        public PCBuildingFunctionModuleExpeditionHandler ExpeditionHandler;
        public Dictionary<PCCitizenTribe, int> CachedExpeditorsFromExpeditionSetup;

        public PCCitizenTribe Tribe;

        private bool HasIdleCitizen => Tribe.TribeCitizensManager.GetIdleCitizens(true).Count > 0;

        public bool HasIdleCitizenInAdditionToCachedExpeditors
        {
            get
            {
                // With no handler, it falls back to whether the tribe has any idle citizen at all.
                if (!ExpeditionHandler) return HasIdleCitizen;

                // When no count is cached for this tribe, one eligible citizen in the handler's
                // cluster is enough.
                if (CachedExpeditorsFromExpeditionSetup.IsNullOrEmpty() ||
                    !CachedExpeditorsFromExpeditionSetup.ContainsKey(Tribe))
                    return GetIdleCitizenCountInProvidedCluster(ExpeditionHandler.RootFunction.BuildingInstance.ClusterInfo.Cluster) > 0;

                // Otherwise, eligible citizens must outnumber the cached expeditors. For example,
                // 5 eligible with 3 cached gives 2, which is true, while 3 eligible with 3 cached
                // gives 0, which is false.
                PCCluster cluster = ExpeditionHandler.RootFunction.BuildingInstance.ClusterInfo.Cluster;
                if (GetCandidateCitizens(cluster).Where(c =>
                            c.ClusterCitizenManager &&
                            c.ClusterCitizenManager.Cluster == cluster &&
                            !c.CitizenDiseaseManager.IsSick() && !c.IsInjured).Count() -
                    CachedExpeditorsFromExpeditionSetup[Tribe] > 0)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// When the cluster's workforce auto-assigner is enabled, every tribe citizen is a
        /// candidate; otherwise only idle ones are.
        /// </summary>
        private List<PCCitizen> GetCandidateCitizens(PCCluster cluster)
        {
            return cluster.ClusterCitizenManager.WorkforceDistributor.WorkforceAutoAssigner.Enabled
                ? Tribe.TribeCitizensManager.GetCitizens()
                : Tribe.TribeCitizensManager.GetIdleCitizens(true);
        }

        /// <summary>
        /// Counts candidates that belong to this cluster and are neither sick nor injured.
        /// </summary>
        private int GetIdleCitizenCountInProvidedCluster(PCCluster cluster)
        {
            return GetCandidateCitizens(cluster).Where(c =>
                c.ClusterCitizenManager &&
                c.ClusterCitizenManager.Cluster == cluster &&
                !c.CitizenDiseaseManager.IsSick() && !c.IsInjured).Count()
                ;
        }
    }
}
