/*
 * Builds the toolbar's issue list: one IssueCategoryIndicatorModel per status category with a
 * shown issue, each holding at most one indicator per problem tier. Set waits until the game is
 * ready. Initialize then hooks every tribe's citizen-count, active-state and status add/remove
 * events, seeds the list from statuses already active, and raises the view-changed event; the
 * handlers keep StatusList in step afterwards. OnDisable with ResetOnDisable undoes these hooks
 * and clears Initialized, so a later Set rebuilds them. Bound properties derive a cluster-filtered
 * list and leisure counts from the citizen manager when read.
 */
using PC.Citizens;
using PC.Citizens.Needs;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VM.MVVM;
using Zenject;
using static PCDataCitizenStatusesTuple;

namespace PC
{
    [MVVMBiding]
    public class PCToolbarIssuesViewModel : MVVMViewModel
    {
        [Inject]
        private PCCitizenManager CitizenManager;

        [Inject]
        private IGameManager GameManager;

        [SerializeField] private bool SetOnAwake;
        [SerializeField] private bool SetOnEnable;
        [SerializeField] private bool ResetOnDisable;
        [SerializeField] private RectTransform NotificationRoot;

        private bool Initialized = false;

        [MVVMBiding]
        public List<IssueCategoryIndicatorModel> StatusList { get; private set; }

        PCCluster _ClusterToFilterIssues;
        //Statuses only in cluster
        [MVVMBiding]
        public PCCluster ClusterToFilterIssues
        {
            get => _ClusterToFilterIssues;
            // Assigning raises the view-changed event so bindings re-read StatusListClusterFilter
            // for the new cluster.
            set
            {
                _ClusterToFilterIssues = value;
                InvokeEventModelViewChanged();
            }
        }
        private List<IssueCategoryIndicatorModel> _StatusListClusterFilter = new List<IssueCategoryIndicatorModel>();
        [MVVMBiding]
        public List<IssueCategoryIndicatorModel> StatusListClusterFilter
        {
            get
            {
                // The same list instance is cleared and refilled on every read, so a reference
                // kept from an earlier read changes along with it.
                _StatusListClusterFilter.Clear();
                // With no cluster set (the reference tests false) the result is empty.
                if (!ClusterToFilterIssues)
                {
                    return _StatusListClusterFilter;
                }
                // A category qualifies when any of its non-null indicators has at least one
                // citizen in the cluster with that status; the first match ends the inner scan.
                foreach (var category in StatusList)
                {
                    bool AddToList = false;
                    foreach (var indicator in category.Indicators)
                    {
                        if (indicator.Value == null)
                        {
                            continue;
                        }
                        if (ClusterToFilterIssues.ClusterCitizenManager.GetCitizensInClusterWithActiveStatus(indicator.Value.IssueId) == 0)
                        {
                            continue;
                        }
                        AddToList = true;
                        break;
                    }

                    if (AddToList)
                    {
                        // The shared category object is marked for cluster filtering, so the same
                        // object inside StatusList carries these settings too.
                        category.ClusterForFilter = ClusterToFilterIssues;
                        category.FilterByCluster = true;
                        _StatusListClusterFilter.Add(category);
                    }
                }

                return _StatusListClusterFilter;
            }
        }

        private void Awake()
        {
            // Created before any Set so the handlers and bound properties have a list to work on.
            StatusList = new List<IssueCategoryIndicatorModel>();
            if (SetOnAwake)
            {
                Set();
            }
        }
        private void OnEnable()
        {
            if (!SetOnEnable)
            {
                return;
            }

            // A fresh list when not initialized drops indicators left over from before the reset
            // in OnDisable, since Initialize reseeds from the statuses active now.
            if (!Initialized)
            {
                StatusList = new List<IssueCategoryIndicatorModel>();
            }
            Set();
        }

        private void OnDisable()
        {
            if (!ResetOnDisable)
            {
                return;
            }

            // Clearing the flag lets the next Initialize run again and resubscribe.
            Initialized = false;
            foreach (var tribe in CitizenManager.GetState().Tribes)
            {
                tribe.TribeCitizensManager.CitizenCountUpdated -= InvokeEventModelViewChanged;
                tribe.EventActiveStateChanged -= Refresh;

                tribe.TribeCitizensManager.EventNonSerializedCitizenStatusAdded -= HandleStatusAdded;
                tribe.TribeCitizensManager.EventNonSerializedCitizenStatusRemoved -= HandleStatusRemoved;
            }
            CitizenManager.GetState().EventCitizenStatusChanged -= Refresh;
            GameManager.EventGameReadyToPlay -= OnGameReadyToPlay;
        }

        /// <summary>
        /// Initializes at once if the game is ready, otherwise defers it to the ready event.
        /// </summary>
        public void Set()
        {
            if (GameManager.IsGameReadyToPlay())
            {
                OnGameReadyToPlay();
                return;
            }

            GameManager.EventGameReadyToPlay += OnGameReadyToPlay;
        }

        private void OnGameReadyToPlay()
        {
            GameManager.RemoveOnGameReadyToPlayListenerIfWasInvoked(OnGameReadyToPlay);

            Initialize();
        }

        private void Initialize()
        {
            // Returns early once done, which keeps the status-changed handler below, added without
            // a prior removal, from being attached twice.
            if (Initialized)
                return;

            foreach (var tribe in CitizenManager.GetState().Tribes)
            {
                // Each handler is removed before being added so a tribe does not end up with
                // duplicate subscriptions.
                tribe.TribeCitizensManager.CitizenCountUpdated -= InvokeEventModelViewChanged;
                tribe.TribeCitizensManager.CitizenCountUpdated += InvokeEventModelViewChanged;
                tribe.EventActiveStateChanged -= Refresh;
                tribe.EventActiveStateChanged += Refresh;

                tribe.TribeCitizensManager.EventNonSerializedCitizenStatusAdded -= HandleStatusAdded;
                tribe.TribeCitizensManager.EventNonSerializedCitizenStatusAdded += HandleStatusAdded;
                tribe.TribeCitizensManager.EventNonSerializedCitizenStatusRemoved -= HandleStatusRemoved;
                tribe.TribeCitizensManager.EventNonSerializedCitizenStatusRemoved += HandleStatusRemoved;
                // Statuses already active when this runs raise no add event, so they are fed
                // through HandleStatusAdded here to seed StatusList.
                foreach (var status in tribe.TribeCitizensManager.GetAllActivatedStatusesAmongCitizens())
                {
                    HandleStatusAdded(tribe, status);
                }
            }
            CitizenManager.GetState().EventCitizenStatusChanged += Refresh;

            Initialized = true;
            InvokeEventModelViewChanged();
        }

        private int PopulationValue => CitizenManager.GetTotalCitizenCount();

        private void Refresh(PCCitizenTribe a)
        {
            InvokeEventModelViewChanged();
        }
        private void HandleStatusAdded(PCCitizenTribe tribe, PCCitizenStatusInstance status)
        {
            // Skips categories not flagged for the toolbar and statuses of tier NONE or the
            // tolerated white subtier.
            if (!status.CategoryAsset.Data.ShowStatusOnToolbar
                || status.ProblemTier == EProblemTier.NONE
                //dont show ethnicity on toolbar
                || status.ProblemTier == EProblemTier.WHITE_SUBTIER_TOLERATED)
            {
                return;
            }
            var category = StatusList.Find(s => s.Category == status.CategoryAsset);

            IssueCategoryIndicatorModel indicatorModel;
            if (category == null)
            {
                indicatorModel = new IssueCategoryIndicatorModel();
                indicatorModel.Category = status.CategoryAsset;
                StatusList.Add(indicatorModel);
            }
            else
            {
                indicatorModel = StatusList.Find(s => s.Category == status.CategoryAsset);
                if (indicatorModel == null)
                {
                    return;
                }
            }
            // Only the first status reported for a tier in a category is recorded; if two
            // different SEVERE statuses of one category arrive, the indicator keeps the first
            // one's id.
            if (indicatorModel.Indicators[status.ProblemTier] == null)
                indicatorModel.Indicators[status.ProblemTier] = new IssueIndicatorModel()
                {
                    IssuePrefixId = string.Empty,
                    IssueId = status.GetId(),
                };
            InvokeEventModelViewChanged();
        }

        private void HandleStatusRemoved(PCCitizenTribe tribe, PCCitizenStatusInstance status)
        {
            var category = StatusList.Find(s => s.Category == status.CategoryAsset);
            if (category == null)
            {
                return;
            }

            // The indicator is cleared only when no citizen in any tribe still has this status and
            // the indicator shown for its tier is this very status; removing a different status of
            // the same tier leaves it in place.
            if (CitizenManager.GetTotalCitizensWithActiveStatus(status.GetId()) == 0
                && category.Indicators.TryGetValue(status.ProblemTier, out var shownIndicator)
                && shownIndicator != null
                && Equals(shownIndicator.IssueId, status.GetId()))
            {
                // Only SEVERE and the two white subtiers are cleared here; an indicator for any
                // other tier stays set.
                switch (status.ProblemTier)
                {
                    case EProblemTier.SEVERE:
                        category.Indicators[EProblemTier.SEVERE] = null;
                        break;
                    case EProblemTier.WHITE_SUBTIER_TOLERATED:
                        category.Indicators[EProblemTier.WHITE_SUBTIER_TOLERATED] = null;
                        break;
                    case EProblemTier.WHITE_SUBTIER_NOT_TOLERATED:
                        category.Indicators[EProblemTier.WHITE_SUBTIER_NOT_TOLERATED] = null;
                        break;
                }
            }

            // A category whose indicators are all null is dropped, which can also happen when this
            // removal cleared nothing.
            if (category.AreAllIndicatorsNull())
            {
                StatusList.Remove(category);
                category = null;
            }

            InvokeEventModelViewChanged();
        }

        IEnumerable<PCCitizen> Citizens => CitizenManager.GetAllCitizens();
        /// <summary>
        /// Total citizens minus those whose leisure need is met, e.g. 50 citizens with 42 fulfilled
        /// gives 8; the two bound properties below recount on each read.
        /// </summary>
        int LeisureNotFulfilledCitizenCount => PopulationValue - Citizens.Count(c => c.IsLeisureNeedFulfilled());
        [MVVMBiding]
        public string LeisureNotFulfilledCitizensString => LeisureNotFulfilledCitizenCount.ToString();
        [MVVMBiding]
        public bool AnyLeisureNotFulfilledCitizens => LeisureNotFulfilledCitizenCount > 0;
        [MVVMBiding]
        public bool ActivateIssuesIndicators
        {
            get
            {
                // Indicators are active as soon as the list holds at least one category.
                if (StatusList.Count <= 0)
                    return false;
                return true;
            }
        }

        protected override bool IsModelNotNull()
        {
            return true;
        }
    }
}
