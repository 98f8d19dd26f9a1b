/*
 * Drives the clusters window from a PCClustersWindowModel, combining its tab and side-cluster
 * selections with manager state into bound flags and tooltips. Set caches the
 * district-administration law, subscribes to model and cluster-state changes, and evaluates once.
 * Each model change recomputes whether a finished pier sits on the left cluster's region. If the
 * Migrations tab is open and no such pier exists, the default tab toggle is switched on instead of
 * refreshing. Migrations count as possible only with more than one active cluster and such a pier.
 */
using System.Linq;
using PC.Extensions;
using PC.ViewModels;
using PCLocalization;
using UnityEngine;
using Zenject;
using I2.Loc;
using PC.Hyperlinks;
using PC.Laws;
using System.Collections.Generic;
using PC.ContentLock;
using UnityEngine.UI;
using VM.MVVM;

namespace PC.ViewModels
{
    public class PCClustersWindowViewModel : MVVMGenericDefaultViewModel<PCClustersWindowModel>
    {
        [Inject] PCLawManager LawManager;
        [Inject] PCClusterManager ClusterManager;
        [Inject] PCBuildingManager BuildingManager;
        [Inject] PCContentLockManager ContentLockManager;

        [SerializeField] Toggle DefaultModeToggle;

        /// <summary>
        /// Cached district-administration law; it stays null when the law id is absent from the
        /// state, which the hyperlink and tooltip handle.
        /// </summary>
        PCLaw _LawForDistrictAdministration;
        
        public override void Set(PCClustersWindowModel model)
        {
            // Get law related to District Administration
            LawManager.GetState().LawsById.TryGetValue(LawManager.GetLawAssetSet().DistrictAdministration.Data.ID, out _LawForDistrictAdministration);
            
            Model = model;

            // Handlers are removed before being added so repeated Set calls do not stack
            // subscriptions.
            if(Model != null)
            {
                Model.ModelChanged -= HandleClusterModelChanged;
                Model.ModelChanged += HandleClusterModelChanged;
            }

            ClusterManager.GetState().EventNonSerializedClustersStateChanged -= HandleClustersChanged;
            ClusterManager.GetState().EventNonSerializedClustersStateChanged += HandleClustersChanged;

            // Evaluates immediately so the pier flag and bindings reflect the new model without
            // waiting for a change event.
            HandleClusterModelChanged();
        }

        void OnDestroy()
        {
            if(Model != null)
            {
                Model.ModelChanged -= HandleClusterModelChanged;
            }

            ClusterManager.GetState().EventNonSerializedClustersStateChanged -= HandleClustersChanged;
        }

        void HandleClusterModelChanged()
        {
            // Check if there is any pier in Main Cluster
             AnyPierOnMainCluster = LeftSideCluster != null && BuildingManager.GetState().CreatedStructures.Piers.Any(p => !p.RootFunction.BuildingInstance.IsDuringConstruction && !p.RootFunction.BuildingInstance.IsDuringDeconstruction() && p.RootFunction.BuildingInstance.LogisticPoint.Tile.IsOnAvailableRegion(LeftSideCluster.CenterTile));
            
            // When the Migrations tab has no usable pier, the default toggle is turned on and this
            // pass ends without raising a refresh.
            if (!AnyPierOnMainCluster && Model != null && MigrationsActive)
            {
                DefaultModeToggle.isOn = true;
                return;
            }

                InvokeEventModelViewChanged();
        }

        void HandleClustersChanged()
        {
            InvokeEventModelViewChanged();
        }

        [MVVMBiding] public PCCluster LeftSideCluster => Model?.LeftSideCluster;
        [MVVMBiding] public PCCluster RightSideCluster => Model?.RightSideCluster;

        /// <summary>
        /// Transfer mode needs the Migrations tab plus both clusters selected.
        /// </summary>
        [MVVMBiding] public bool IsInTransferMode => Model != null && MigrationsActive && RightSideClusterAvailable && LeftSideClusterAvailable;
        [MVVMBiding] public bool LeftSideClusterAvailable => LeftSideCluster;
        [MVVMBiding] public bool RightSideClusterAvailable => RightSideCluster;
        /// <summary>
        /// On the Migrations tab, a placeholder is shown until a right-side cluster is picked,
        /// after which the cluster itself is shown.
        /// </summary>
        [MVVMBiding] public bool ShowMigrationBlankCluster => MigrationsActive && !RightSideCluster;
        [MVVMBiding] public bool ShowRightSideCluster => MigrationsActive && RightSideCluster;
        /// <summary>
        /// The left cluster is hidden only on the Statuses tab.
        /// </summary>
        [MVVMBiding] public bool ShowLeftSideCluster => !StatusesActive && LeftSideCluster;
        [MVVMBiding] public bool AnyPierOnMainCluster { get; set; }

        [MVVMBiding] public bool InformationActive => Model.InformationActive;
        [MVVMBiding] public bool MigrationsActive => Model.MigrationsActive;
        [MVVMBiding] public bool AreMigrationsPossible => AreThereMoreThanOneCluster && AnyPierOnMainCluster;
        [MVVMBiding] public bool IsDistrictsViewAvailable => !ContentLockManager.IsLockTypeActive(PCContentLockManagerState.EContentLockType.Districts);
        [MVVMBiding] public bool AreThereMoreThanOneCluster => ClusterManager.GetClusters().Count(c => c.Active) > 1;
        [MVVMBiding] public bool BoundariesActive => Model.BoundariesActive;
        [MVVMBiding] public bool StatusesActive => Model.StatusesActive;
        [MVVMBiding] public bool ShowMainInformationComponents => !Model.MigrationsActive;
        [MVVMBiding] public bool IsDistrictAdministrationUnlocked => LawManager.GetState().IsAvailableDistrictAdministration;

        public void OnOptionButtonClicked(int index)
        {
            if(Model == null)
            {
                return;
            }

            // The button index maps directly onto the enum values, e.g. 3 selects Statuses;
            // setting it fires ModelChanged and re-runs HandleClusterModelChanged.
            Model.ActiveCategoryMode = (PCClustersWindowModel.EClustersWindowMode) index;
        }

        [MVVMBiding] public KeyValuePair<PCHyperlinkAsset, string> DistrictAdministrationLawHyperlink
        {
            // Returns an empty pair when the law is already unlocked or was not found, so a link
            // is offered only while the law is still locked.
            get => IsDistrictAdministrationUnlocked ? new KeyValuePair<PCHyperlinkAsset, string>() : _LawForDistrictAdministration ? _LawForDistrictAdministration.GetHyperlinkData() : new KeyValuePair<PCHyperlinkAsset, string>();
        }
        
        [MVVMBiding] public string DistrictAdministrationTooltipDescription
        {
            // When locked, the template receives the law's translated name, or an empty string if
            // the law was not found, plus the boundaries description as extra text.
            get => IsDistrictAdministrationUnlocked ? LocalizationStaticKeys.CLUSTERSVIEW_BoundariesDescription.GetTranslationFromId() : LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_LawNeedsToBeUnlockedDescription.GetTranslationFromId(new Dictionary<string, string> {
                { "LawName", _LawForDistrictAdministration ? _LawForDistrictAdministration.Asset.Data.NameKey.GetTranslationFromId() : ""},
                { "AdditionalDescription", LocalizationStaticKeys.CLUSTERSVIEW_BoundariesDescription.GetTranslationFromId()}
            });
        }
        
        /// <summary>
        /// Empty when migrations are possible; otherwise a single active cluster gets the
        /// not-possible label, and several clusters without a pier get the islands-not-connected
        /// label.
        /// </summary>
        [MVVMBiding] public string MigrationsTooltipWarning => AreMigrationsPossible ? "" : (!AreThereMoreThanOneCluster ? LocalizationStaticKeys.CLUSTERSVIEW_MigrationsNotPossibleLabel.GetTranslationFromId() : LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_Transfer_IslandsNotConnected.GetTranslationFromId());
    }
}
