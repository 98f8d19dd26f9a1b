/*
 * Supplies bindable state for a row of toolbar buttons: point counts, availability indicators for
 * the tech and law trees, law cooldown progress, panel unlock flags, tooltips, a cluster
 * notification and keyboard shortcut binders. Set waits for the game manager's ready event, and
 * then Initialize runs once, subscribing to currency, perk, law, influence, tribe, cluster and
 * content-lock events; OnDestroy removes the same handlers. Each handler recomputes its flags and
 * calls InvokeEventModelViewChanged so bound views re-read the properties. Law cooldown progress
 * is pushed from time-milestone ticks: the listener is registered when a law is established and
 * removed once the cooldown reaches zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PC.Citizens;
using PC.ContentLock;
using PC.Extensions;
using PC.Haptics;
using PC.Laws;
using PC.PCInput;
using PC.TechTree;
using PC.ViewModels;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VM.MVVM;
using Zenject;
using Debug = UnityEngine.Debug;

namespace PC
{
    [MVVMBiding]
    public class PCBottomRightToolbarViewModel : MVVMViewModel
    {
        [Inject] private PCTechTreeManager TechTreeManager;
        [Inject] private PCLawManager LawManager;
        [Inject] private PCTimeManager TimeManager;
        [Inject] private PCCitizenManager CitizenManager;
        [Inject] private PCContentLockManager ContentLockManager;
        [Inject] private PCCitizenInfluenceManager CitizenInfluenceManager;
        [Inject] private PCClusterManager ClusterManager;
        [Inject] private IGameManager GameManager;

        /// <summary>
        /// When true, Awake calls Set; otherwise another caller has to call Set, or no
        /// subscriptions are made and every flag keeps its default.
        /// </summary>
        [SerializeField]
        private bool SetOnAwake;

        /// <summary>
        /// Guards Initialize so that repeated ready callbacks or Set calls cannot subscribe the
        /// handlers twice.
        /// </summary>
        private bool Initialized;

        private bool _TutorialLock;

        /// <summary>
        /// Null when TechTreeManager is not injected; callers test it through its bool conversion
        /// before use.
        /// </summary>
        private PCResource TechTreeCurrency => TechTreeManager?.TryGetTechTreeCurrencyResource();

        /// <summary>
        /// The setter notifies the view because ShowScavengeExplorationToggleNotification is
        /// computed from this flag on read.
        /// </summary>
        public bool ExplorationScavengeNotificationIndicatorHidden
        {
            get => _ExplorationScavengeNotificationIndicatorHidden;
            set
            {
                _ExplorationScavengeNotificationIndicatorHidden = value;
                InvokeEventModelViewChanged();
            }
        }

        public bool TutorialLock
        {
            get => _TutorialLock;
            set
            {
                _TutorialLock = value;
                InvokeEventModelViewChanged();
            }
        }

        /// <summary>
        /// Number of active clusters at the last accepted change; OnClusterChanged raises the
        /// notification only when the current count differs from it.
        /// </summary>
        private int ActiveClustersCountCached;

        private void Awake()
        {
            if (SetOnAwake)
            {
                Set();
            }
        }

        /// <summary>
        /// If the game is already ready, initializes at once; otherwise removing the handler before
        /// adding it leaves one subscription even if Set is called repeatedly.
        /// </summary>
        public void Set()
        {
            if (GameManager.IsGameReadyToPlay())
            {
                OnGameReadyToPlay();
            }
            else
            {
                GameManager.EventGameReadyToPlay -= OnGameReadyToPlay;
                GameManager.EventGameReadyToPlay += OnGameReadyToPlay;
            }
        }

        private void OnGameReadyToPlay()
        {
            GameManager.RemoveOnGameReadyToPlayListenerIfWasInvoked(OnGameReadyToPlay);
            Initialize();
        }

        private void Initialize()
        {
            if (Initialized)
            {
                return;
            }

            Initialized = true;

            // Tech-tree wiring happens only when a currency resource exists; without it the point
            // string stays "0" and CanPurchaseAnyTechTreePerk stays false.
            if (TechTreeManager != null && TechTreeCurrency)
            {
                TechTreeCurrency.ValueChanged += RefreshTechTreeProperties;

                // Subscribes only perks that have a state entry in PerksById; asset IDs without
                // one are skipped here and in every later scan.
                foreach (PCTechTreePerkAsset perkAsset in TechTreeManager.PerkSet.GetAssets())
                {
                    if (TechTreeManager.GetState().PerksById
                        .ContainsKey(perkAsset.Data.ID))
                    {
                        TechTreeManager.GetState().PerksById[perkAsset.Data.ID].EventNonSerializedPerkSeenStateChanged += RefreshTechTreeIndicators;
                    }
                }

                // Computes the initial indicator before any event has fired.
                RefreshTechTreeProperties(null);

                // The lock-change callback is registered only if the lock is active at this
                // moment; a lock that becomes active later does not add it.
                if (ContentLockManager.IsLockTypeActive(PCContentLockManagerState.EContentLockType.TechTree))
                {
                    ContentLockManager.AddLockChangeCallback(PCContentLockManagerState.EContentLockType.TechTree, RefreshTechTreeIndicators);
                }
            }

            if (LawManager != null)
            {
                // Each establishment restarts cooldown tracking with a fresh baseline.
                LawManager.GetState().EventLawEstablished += SetCooldownForLawAndRefreshIndicators;
                CitizenInfluenceManager.EventNonSerializedInfluenceChanged += RefreshLawIndicators;

                foreach (PCLawAsset lawAsset in LawManager.GetLawAssetSet().GetAssets())
                {
                    if (LawManager.GetState().LawsById
                        .ContainsKey(lawAsset.Data.ID))
                    {
                        LawManager.GetState().LawsById[lawAsset.Data.ID].EventNonSerializedLawSeenStateChanged += RefreshLawIndicators;
                    }
                }

                RefreshLawTreeProperties();

                if (ContentLockManager.IsLockTypeActive(PCContentLockManagerState.EContentLockType.LawTree))
                {
                    ContentLockManager.AddLockChangeCallback(PCContentLockManagerState.EContentLockType.LawTree, RefreshLawIndicators);
                }

                // Captures the current cooldown as the full-length baseline and starts tick
                // updates; if no cooldown is running, the first tick removes the listener again.
                SetCooldownForLawAndRefreshIndicators(null);
            }

            if (CitizenManager != null)
            {
                // The relations and tribe panel flags are computed on read from the active tribes,
                // so a plain view refresh on activation changes is enough.
                CitizenManager.GetTribes().ForEach(tribe =>
                {
                    tribe.EventActiveStateChanged += Refresh;

                });
            }

            if (ClusterManager)
            {
                // Seeds the baseline so that clusters which already exist do not raise the
                // notification.
                ActiveClustersCountCached = ClusterManager.GetClusters().Count(c => c.Active);
                ClusterManager.GetState().EventNonSerializedClustersStateChanged += OnClusterChanged;
                ClusterManager.GetState().EventClusterCreated += OnEventClusterCreated;
            }

            InvokeEventModelViewChanged();
        }

        [SerializeField]
        PCKeyShortcutViewModel TechTreeShortcutViewModel;
        [SerializeField]
        PCKeyShortcutViewModel LawTreeShortcutViewModel;
        [SerializeField]
        PCKeyShortcutViewModel RelationsShortcutViewModel;
        [SerializeField]
        PCKeyShortcutViewModel DistrictsShortcutViewModel;
        [SerializeField]
        PCKeyShortcutViewModel TribeSummaryShortcutViewModel;
        [SerializeField]
        PCKeyShortcutViewModel RoadsShortcutViewModel;
        [SerializeField]
        PCKeyShortcutViewModel ScavengeShortcutViewModel;

        private bool _ExplorationScavengeNotificationIndicatorHidden = true;

        /// <summary>
        /// Returns 0 when there is no currency resource.
        /// </summary>
        private int TechTreePointsValue
        {
            get
            {
                if (!TechTreeCurrency)
                {
                    return 0;
                }

                return TechTreeCurrency.GetResourceValue();
            }
        }

        [MVVMBiding]
        public string TechTreePointsString => TechTreePointsValue.ToString();

        /// <summary>
        /// True only when there are points to spend and the TechTree lock is off; for example, 3
        /// points with no lock gives true, and 3 points with the lock gives false.
        /// </summary>
        [MVVMBiding]
        public bool AnyTechTreePointsAvailable => TechTreePointsValue > 0 && !ContentLockManager.IsLockTypeActive(PCContentLockManagerState.EContentLockType.TechTree);

        /// <summary>
        /// Read live from the law state on every access, unlike the LawCooldown baseline.
        /// </summary>
        [MVVMBiding]
        public int LawCooldownLeft => LawManager.GetState().Cooldown;

        /// <summary>
        /// Fraction of the cooldown still remaining, from 1 right after establishment down to 0;
        /// for example, a baseline of 20 with 5 left gives 0.25. A zero baseline returns 0 instead
        /// of dividing by zero.
        /// </summary>
        [MVVMBiding]
        public float LawCooldownLeftForVisualisation => LawCooldown == 0 ? 0 : (float)LawCooldownLeft / LawCooldown;
        [MVVMBiding]
        public bool LawCooldowEnabled => LawCooldownLeft > 0;

        /// <summary>
        /// Needs at least two active tribes, while TribesPanelUnlocked needs only one.
        /// </summary>
        [MVVMBiding]
        public bool RelationsPanelUnlocked => CitizenManager.GetActiveTribes().Count > 1;

        [MVVMBiding]
        public bool TribesPanelUnlocked => CitizenManager.GetActiveTribes().Count > 0;

        /// <summary>
        /// Written only by RefreshTechTreeProperties, which also notifies the view.
        /// </summary>
        [MVVMBiding]
        public bool CanPurchaseAnyTechTreePerk { set; get; }

        /// <summary>
        /// Set to true by OnClusterChanged and cleared by OnClustersViewShown.
        /// </summary>
        [MVVMBiding]
        public bool ClusterViewNotificationVisible { set; get; }

        [MVVMBiding]
        public bool CanEstablishAnyLaw { set; get; }

        [MVVMBiding]
        public bool ScavengeExplorationToggleInteractive => _ScavengeExplorationToggleInteractive;

        /// <summary>
        /// Visible only while the indicator is not hidden and the tutorial lock is off.
        /// </summary>
        [MVVMBiding]
        public bool ShowScavengeExplorationToggleNotification => !ExplorationScavengeNotificationIndicatorHidden && !TutorialLock;

        private HashSet<PCContentLockManagerState.EContentLockType> ActiveContentLocks => ContentLockManager.GetState().ActiveContentLocks;


        /// <summary>
        /// Shows the locked-feature warning while TechTree is in the active lock set, otherwise the
        /// description; the law-tree and districts tooltips follow the same pattern with their own
        /// lock types.
        /// </summary>
        [MVVMBiding]
        public string TechTreeTooltip
        {
            get
            {
                if (ActiveContentLocks.Contains(PCContentLockManagerState.EContentLockType.TechTree))
                {
                    return LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_LockedFeatureWarning.GetTranslationFromId();
                }

                return LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_TechTreeViewDescription.GetTranslationFromId();
            }
        }

        [MVVMBiding]
        public string LawTreeTooltip
        {
            get
            {
                if (ActiveContentLocks.Contains(PCContentLockManagerState.EContentLockType.LawTree))
                {
                    return LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_LockedFeatureWarning.GetTranslationFromId();
                }

                return LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_LawTreeViewDescription.GetTranslationFromId();
            }
        }

        /// <summary>
        /// Unlike the other tooltips, this one depends on the tribe count rather than on a content
        /// lock.
        /// </summary>
        [MVVMBiding]
        public string RelationsPanelTooltip
        {
            get
            {
                if (!RelationsPanelUnlocked)
                {
                    return LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_RelationPanelLocked_NoOtherTribe.GetTranslationFromId();
                }

                return LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_CommunityInfoViewDescription.GetTranslationFromId();
            }
        }

        [MVVMBiding]
        public string DistrictsViewTooltip
        {
            get
            {
                if (ActiveContentLocks.Contains(PCContentLockManagerState.EContentLockType.DistrictsView))
                {
                    return LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_LockedFeatureWarning.GetTranslationFromId();
                }

                return LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_DistrictsViewDescription.GetTranslationFromId();
            }
        }


        /// <summary>
        /// Each binder is null when its shortcut view model is not assigned, so the bound view
        /// receives null in that case.
        /// </summary>
        [MVVMBiding]
        public PCInputActionBindingHelper TechTreeShortcutBinder => TechTreeShortcutViewModel ? TechTreeShortcutViewModel.KeyShortcutBinder : null;
        [MVVMBiding]
        public PCInputActionBindingHelper LawTreeShortcutBinder => LawTreeShortcutViewModel ? LawTreeShortcutViewModel.KeyShortcutBinder : null;
        [MVVMBiding]
        public PCInputActionBindingHelper RelationsShortcutBinder => RelationsShortcutViewModel ? RelationsShortcutViewModel.KeyShortcutBinder : null;
        [MVVMBiding]
        public PCInputActionBindingHelper DistrictsShortcutBinder => DistrictsShortcutViewModel ? DistrictsShortcutViewModel.KeyShortcutBinder : null;
        [MVVMBiding]
        public PCInputActionBindingHelper TribeSummaryShortcutBinder => TribeSummaryShortcutViewModel ? TribeSummaryShortcutViewModel.KeyShortcutBinder : null;
        [MVVMBiding]
        public PCInputActionBindingHelper RoadsShortcutBinder => RoadsShortcutViewModel ? RoadsShortcutViewModel.KeyShortcutBinder : null;
        [MVVMBiding]
        public PCInputActionBindingHelper ScavengeShortcutBinder => ScavengeShortcutViewModel ? ScavengeShortcutViewModel.KeyShortcutBinder : null;

        /// <summary>
        /// Hides the cluster notification on both show and hide, and makes the scavenge/exploration
        /// toggle non-interactive while the cluster view is shown.
        /// </summary>
        public void OnClustersViewShown(bool shown)
        {
            ClusterViewNotificationVisible = false;
            _ScavengeExplorationToggleInteractive = !shown;
            InvokeEventModelViewChanged();
        }

        private void OnEventClusterCreated(PCCluster _)
        {
            OnClusterChanged();
        }

        /// <summary>
        /// Counts active clusters on every state change or creation and raises no notification when
        /// the count is unchanged or the DistrictsView lock is active. While that lock is active
        /// the cached count is left as it was, so the first change after unlocking is compared
        /// against the count from before the lock.
        /// </summary>
        private void OnClusterChanged()
        {
            int count = ClusterManager.GetClusters().Count(c => c.Active);
            if (count == ActiveClustersCountCached || ActiveContentLocks.Contains(PCContentLockManagerState.EContentLockType.DistrictsView))
            {
                return;
            }
            ActiveClustersCountCached = count;
            ClusterViewNotificationVisible = true;
            InvokeEventModelViewChanged();
        }

        /// <summary>
        /// Both overloads only re-run RefreshLawTreeProperties and ignore the bool, so one of them
        /// fits whichever event delegates carry a flag.
        /// </summary>
        public void RefreshLawIndicators()
        {
            RefreshLawIndicators(false);
        }


        public void RefreshTechTreeIndicators(bool a)
        {
            RefreshTechTreeProperties(null);
        }

        public void RefreshLawIndicators(bool a)
        {
            RefreshLawTreeProperties();
        }

        /// <summary>
        /// Uses the same four conditions as RefreshTechTreeProperties, so a perk that would light
        /// the indicator is marked seen and stops counting toward it.
        /// </summary>
        public void TechTreeNodeToggled(PCTechTreePerk perk)
        {
            if (!perk)
            {
                return;
            }

            if (perk.IsPartOfTechTree && !perk.GetIsSeenByPlayer && perk.IsPurchasable && perk.CanUnlock())
            {
                perk.SetIsSeenByPlayer(true);
            }
        }

        /// <summary>
        /// Resets the flag, then scans the assets in set order and stops at the first unseen,
        /// purchasable, unlockable perk in the tree; the flag becomes true only if the TechTree
        /// lock is inactive. For example, if the second of three perks qualifies and there is no
        /// lock, the scan ends there with true; with the lock it ends there with false. The
        /// parameter is unused, which lets the method serve as the currency ValueChanged handler.
        /// </summary>
        private void RefreshTechTreeProperties(PCResource _)
        {
            CanPurchaseAnyTechTreePerk = false;

            foreach (PCTechTreePerkAsset perkAsset in TechTreeManager.PerkSet.GetAssets())
            {
                if (TechTreeManager.GetState().PerksById
                    .ContainsKey(perkAsset.Data.ID))
                {
                    PCTechTreePerk perk = TechTreeManager.GetState().PerksById[perkAsset.Data.ID];
                    if (perk.IsPartOfTechTree && !perk.GetIsSeenByPlayer && perk.IsPurchasable && perk.CanUnlock())
                    {
                        if (ContentLockManager.IsLockTypeActive(PCContentLockManagerState.EContentLockType.TechTree))
                        {
                            //Wont unlock anyway if locked
                            break;
                        }

                        CanPurchaseAnyTechTreePerk = true;
                        break;
                    }
                }
            }

            InvokeEventModelViewChanged();
        }

        /// <summary>
        /// Matches the law conditions in RefreshLawTreeProperties (apart from the lock), so marking
        /// a law seen drops it from the indicator; the reason string from CanBeEstablished is
        /// discarded.
        /// </summary>
        public void LawTreeNodeToggled(PCLaw pcLaw)
        {
            if (!pcLaw)
            {
                return;
            }

            if (!pcLaw.GetIsSeenByPlayer && pcLaw.CanBeEstablished(out string _))
            {
                pcLaw.SetIsSeenByPlayer(true);
            }
        }

        /// <summary>
        /// Runs the same first-match scan as the tech tree, for laws that are unseen and can be
        /// established, with the result gated by the LawTree lock.
        /// </summary>
        private void RefreshLawTreeProperties()
        {
            CanEstablishAnyLaw = false;
            foreach (var lawAsset in LawManager.GetLawAssetSet().GetAssets())
            {
                if (LawManager.GetState().LawsById.ContainsKey(lawAsset.Data.ID))
                {
                    var law = LawManager.GetState().LawsById[lawAsset.Data.ID];
                    if (!law.GetIsSeenByPlayer && law.CanBeEstablished(out string _))
                    {
                        if (ContentLockManager.IsLockTypeActive(PCContentLockManagerState.EContentLockType.LawTree))
                        {
                            //Wont unlock anyway if locked
                            break;
                        }

                        CanEstablishAnyLaw = true;
                        break;
                    }
                }
            }

            InvokeEventModelViewChanged();
        }

        /// <summary>
        /// Adapter matching the tribe EventActiveStateChanged signature.
        /// </summary>
        private void Refresh(PCCitizenTribe _)
        {
            Refresh();
        }

        public void Refresh()
        {
            InvokeEventModelViewChanged();
        }

        /// <summary>
        /// Number of ticks between view refreshes while a cooldown is running.
        /// </summary>
        private int LawProgreesUpdateInterval = 10;

        /// <summary>
        /// Runs on each time-milestone progress update. Once the cooldown has reached zero, it
        /// unsubscribes itself and re-checks the law indicators. On ticks that divide evenly by the
        /// interval (10, 20, 30 with an interval of 10) it also refreshes the view, rather than on
        /// every tick.
        /// </summary>
        private void RefreshProgress(int currentTick)
        {
            if (!LawCooldowEnabled)
            {
                TimeManager.RemoveStateTimeMilestoneProgressUpdatedListener(RefreshProgress);
                RefreshLawTreeProperties();
                InvokeEventModelViewChanged();
            }

            if (currentTick % LawProgreesUpdateInterval == 0)
            {
                InvokeEventModelViewChanged();
            }
        }

        /// <summary>
        /// Cooldown length captured when a law is established; it is the denominator of
        /// LawCooldownLeftForVisualisation.
        /// </summary>
        private int LawCooldown;

        /// <summary>
        /// Removing before adding keeps a single progress listener however many laws are
        /// established.
        /// </summary>
        private void SetCooldownForLawAndRefreshIndicators(PCLaw _)
        {
            LawCooldown = LawManager.GetState().Cooldown;

            if (TimeManager != null)
            {
                TimeManager.RemoveStateTimeMilestoneProgressUpdatedListener(RefreshProgress);
                TimeManager.AddStateTimeMilestoneProgressUpdatedListener(RefreshProgress);
            }

            RefreshLawTreeProperties();
            InvokeEventModelViewChanged();
        }

        private bool _ScavengeExplorationToggleInteractive = true;

        /// <summary>
        /// Always returns true; the bound values come from the injected managers rather than from a
        /// separate model object.
        /// </summary>
        protected override bool IsModelNotNull()
        {
            return true;
        }

        /// <summary>
        /// Undoes the subscriptions made in Initialize, checking each manager (and, for tech and
        /// citizens, its state) first so teardown skips whatever is absent. Lock-change callbacks
        /// are removed only if the lock is active at this point.
        /// </summary>
        private void OnDestroy()
        {
            if (GameManager != null)
            {
                GameManager.EventGameReadyToPlay -= OnGameReadyToPlay;
            }

            if (TechTreeManager?.GetState() && TechTreeCurrency)
            {
                TechTreeCurrency.ValueChanged -= RefreshTechTreeProperties;

                foreach (PCTechTreePerkAsset perkAsset in TechTreeManager.PerkSet.GetAssets())
                {
                    if (TechTreeManager.GetState().PerksById
                        .ContainsKey(perkAsset.Data.ID))
                    {
                        TechTreeManager.GetState().PerksById[perkAsset.Data.ID].EventNonSerializedPerkSeenStateChanged -= RefreshTechTreeIndicators;
                    }
                }
                if (ContentLockManager.IsLockTypeActive(PCContentLockManagerState.EContentLockType.TechTree))
                {
                    ContentLockManager.RemoveLockChangeCallback(PCContentLockManagerState.EContentLockType.TechTree, RefreshTechTreeIndicators);
                }
            }

            if (LawManager)
            {
                LawManager.GetState().EventLawEstablished -= SetCooldownForLawAndRefreshIndicators;
                CitizenInfluenceManager.EventNonSerializedInfluenceChanged -= RefreshLawIndicators;

                foreach (PCLawAsset lawAsset in LawManager.GetLawAssetSet().GetAssets())
                {
                    if (LawManager.GetState().LawsById
                        .ContainsKey(lawAsset.Data.ID))
                    {
                        LawManager.GetState().LawsById[lawAsset.Data.ID].EventNonSerializedLawSeenStateChanged -= RefreshLawIndicators;
                    }
                }

                if (ContentLockManager.IsLockTypeActive(PCContentLockManagerState.EContentLockType.LawTree))
                {
                    ContentLockManager.RemoveLockChangeCallback(PCContentLockManagerState.EContentLockType.LawTree, RefreshLawIndicators);
                }
            }

            if (CitizenManager && CitizenManager.GetState())
            {
                CitizenManager.GetTribes().ForEach(tribe =>
                {
                    tribe.EventActiveStateChanged -= Refresh;

                });
            }

            if (ClusterManager)
            {
                ClusterManager.GetState().EventClusterCreated -= OnEventClusterCreated;
                ClusterManager.GetState().EventNonSerializedClustersStateChanged -= OnClusterChanged;
            }
        }
    }
}
