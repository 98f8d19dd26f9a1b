/*
 * Exposes one cluster (district) to bound UI: citizen, idle and sick counts, disease and crime
 * data, its swatch color, per-tribe population lists, and the transfer and automation toggles. Set
 * swaps the model in a fixed order. It unsubscribes from the old cluster's citizen-refresh event,
 * rebuilds the tribe list, syncs the automation toggle and law data, then subscribes Refresh.
 * Transfer state is driven from outside through SetShowCitizenTransferButtonBasedOnLastCluster,
 * which asks IsTransferPossible whether both clusters have a usable pier. Most bound properties
 * fall back to placeholder values while no model is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PC.Citizens;
using PC.DataLaws;
using PC.Extensions;
using PC.Hyperlinks;
using PC.Laws;
using PC.Logging;
using PC.TerrainGrid;
using TMPro;
using VM.MVVM;
using VM.VMStates;
using Zenject;
using PC.Runtime;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace PC.ViewModels
{
    public class PCDistrictViewModel : MVVMGenericDefaultViewModel<PCCluster>
    {
        #region Injects

        [Inject] private PCTerrainGridManager TerrainGridManager;
        [Inject] private PCCitizenManager CitizenManager;
        [Inject] private PCBuildingManager BuildingManager;
        [Inject] private PCLawManager LawManager;
        [Inject] private PCClusterManager ClusterManager;

        #endregion

        #region Serialized Fields

        [SerializeField] private Toggle TransferToggle;
        [SerializeField] private Toggle AutomaticClusterManagementToggle;

        #endregion

        #region Fields

        /// <summary>
        /// Written only in Set, from the auto-assigner's CanEnable flag; it selects the tooltip and
        /// hyperlink branches below.
        /// </summary>
        private bool _IsAutomaticModeUnlocked;

        /// <summary>
        /// Filled in Set by looking up the district-autonomy law asset's ID in the law state; it
        /// stays null when no entry exists, which yields a default hyperlink and an empty law name.
        /// </summary>
        private PCLaw _LawForDistrictAutonomy;
        /// <summary>
        /// Backing field for IsInTransferMode; assigning it directly skips the change notification
        /// the property raises.
        /// </summary>
        public bool _IsInTransferMode;

        /// <summary>
        /// Raised from both OnEnable and OnDisable.
        /// </summary>
        [SerializeField] public UnityEvent OnEnabled;
        /// <summary>
        /// Raised by DisableTransferToggle after the toggle is switched off without notifying the
        /// toggle's own listeners.
        /// </summary>
        [SerializeField] public UnityEvent OnToggleTriggered;

        #endregion

        #region Properties

        [MVVMBiding] public PCCluster ClusterModel => Model;
        [MVVMBiding] public PCClusterDiseaseManager ClusterDiseaseManager => Model.ClusterDiseaseManager;


        [MVVMBiding]
        public PCClusterCrimeManager ClusterCrimeManager => Model
            ? Model.ClusterCitizenManager.ClusterCrimeManager : null;

        /// <summary>
        /// Shows "-" when there is no model, and an empty string when the label call returns null.
        /// </summary>
        [MVVMBiding]
        public String DiseaseSpreadingChanceString => Model
            ? Model.ClusterDiseaseManager.GetDiseaseSpreadingChanceLabel() ?? ""
            : "-";

        [MVVMBiding] public bool IsDistrictActive => Model && Model.Active;
        [MVVMBiding] public bool ShowInactiveLabel => !IsDistrictActive;

        /// <summary>
        /// Both conditions are set from outside: the display flag when another cluster was chosen,
        /// and transfer mode by the IsInTransferMode setter.
        /// </summary>
        [MVVMBiding]
        public bool ShowCitizenTransferButton => ShouldDisplayCitizenTransferButton && IsInTransferMode;


        [MVVMBiding] public bool ShouldDisplayCitizenTransferButton { get; set; }

        [MVVMBiding] public bool CitizenTransferButtonInteractable { get; set; }

        [MVVMBiding] public bool IsAutomaticModeUnlocked => _IsAutomaticModeUnlocked;

        [MVVMBiding] public string DistrictName => Model
            ? Model.GetClusterName()
            : LocalizationStaticKeys.CLUSTERSVIEW_DistrictLabel.GetTranslationFromId();

        /// <summary>
        /// Same value as DistrictName.
        /// </summary>
        [MVVMBiding] public string DistrictTempName => Model
            ? Model.GetClusterName()
            : LocalizationStaticKeys.CLUSTERSVIEW_DistrictLabel.GetTranslationFromId();

        private int CitizensInDistrictCount => Model
            ? Model.ClusterCitizenManager.GetCitizenCount()
            : 0;


        [MVVMBiding] public string CitizensInDistrictCountString => CitizensInDistrictCount.ToString();

        private int IdleCitizensInDistrictCount => Model
            ? Model.ClusterCitizenManager.GetIdleCitizenCount()
            : 0;

        /// <summary>
        /// For example, 3 idle citizens gives "(3)"; with no model it gives "(0)".
        /// </summary>
        [MVVMBiding] public string IdleCitizensInDistrictCountString => "(" + IdleCitizensInDistrictCount + ")";

        /// <summary>
        /// ColorIndex indexes the terrain grid manager's swatch list; white is used without a
        /// model.
        /// </summary>
        [MVVMBiding]
        public Color DistrictColor => Model
            ? TerrainGridManager.ColorSwatches[Model.ColorIndex].Color
            : Color.white;

        [MVVMBiding]
        public string TransferTooltipHeader =>
            CitizenTransferButtonInteractable
                ? LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_Transfer_TransferAvailable
                    .GetTranslationFromId()
                : LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_Transfer_TransferUnavailable
                    .GetTranslationFromId();

        /// <summary>
        /// Three outcomes: transfer available, otherwise "islands not connected" for an active
        /// district, otherwise "district not active".
        /// </summary>
        [MVVMBiding]
        public string TransferTooltipDescription =>
            CitizenTransferButtonInteractable
                ? LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_Transfer_TransferAvailableDescription
                    .GetTranslationFromId()
                : IsDistrictActive
                    ? LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_Transfer_IslandsNotConnected.GetTranslationFromId()
                    : LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_Transfer_DistrictNotActive.GetTranslationFromId();
        
        private int SickCitizensInDistrict => Model ? Model.ClusterCitizenManager.GetTotalSickCitizens() : 0;

        [MVVMBiding] public bool AnySickCitizensInDistrict => SickCitizensInDistrict > 0;
        [MVVMBiding] public bool ShowStandardHealthIcon => !AnySickCitizensInDistrict;

        /// <summary>
        /// The SickCitizenInDistrictCount placeholder is filled with the count, which is "0" when
        /// no model is set.
        /// </summary>
        [MVVMBiding]
        public string DiseaseStatusLabel => LocalizationStaticKeys.CLUSTERSVIEW_SickPeopleStatus
            .GetTranslationFromId(new Dictionary<String, String>
            {
                {"SickCitizenInDistrictCount", SickCitizensInDistrict.ToString()}
            });

        #endregion

        public List<PCCitizenTribeInfoInClusterModel> _TribesInDistrict { get; set; }

        /// <summary>
        /// Builds one entry per active tribe, including tribes with no citizens in this district;
        /// with no model or citizen manager the list is left empty rather than null.
        /// </summary>
        public void InitializeTribesInDistrict()
        {
            var tribesInDistrict = new List<PCCitizenTribeInfoInClusterModel>();
            if (!Model || !CitizenManager)
            {
                TribesInDistrict = tribesInDistrict;
                return;
            }

            // For an inactive district when at most one cluster exists, each tribe's total citizen
            // count is shown instead of the per-district count. For example, with a tribe total of
            // 12, both counts become 12.
            var showTotalCitizen = !IsDistrictActive && ClusterManager.GetClusters().Count() <= 1;
            foreach (var tribe in CitizenManager.GetActiveTribes())
            {
                // PopulationCount passes false as the second argument, while
                // PopulationCountAllowSick uses the call's default, so the two counts can differ.
                tribesInDistrict.Add(new PCCitizenTribeInfoInClusterModel
                {
                    District = Model,
                    Tribe = tribe,
                    PopulationCount = showTotalCitizen
                        ? tribe.TribeCitizensManager.GetTotalCitizensCount()
                        : Model.ClusterCitizenManager.GetCitizenOfTribeCount(tribe, false),
                    PopulationCountAllowSick = showTotalCitizen
                        ? tribe.TribeCitizensManager.GetTotalCitizensCount()
                        : Model.ClusterCitizenManager.GetCitizenOfTribeCount(tribe)
                });
            }

            TribesInDistrict = tribesInDistrict;
        }

        /// <summary>
        /// Subscribed in Set to the cluster's citizen-refresh event, so the tribe lists are rebuilt
        /// before bound views are told to re-read.
        /// </summary>
        public void Refresh()
        {
            InitializeTribesInDistrict();
            InvokeEventModelViewChanged();
        }
        
        [MVVMBiding] public List<PCCitizenTribeInfoInClusterModel> TribesInDistrict { get; set; }

        /// <summary>
        /// Relies on TribesInDistrict having been built, which Set does before raising any change
        /// event.
        /// </summary>
        [MVVMBiding]
        public List<PCCitizenTribeInfoInClusterModel> TribesInDistrictNoEmptyTribes => TribesInDistrict
            .Where(tribe => tribe.PopulationCountAllowSick != 0)
            .ToList();

        /// <summary>
        /// Decorations show only for fewer than five non-empty tribes: 4 gives true and 5 gives
        /// false.
        /// </summary>
        [MVVMBiding] public bool ShowTribesCollectionDecors => TribesInDistrictNoEmptyTribes.Count < 5;

        [MVVMBiding]
        public bool ShowTribesCollection => !TribesInDistrictNoEmptyTribes.IsNullOrEmpty();

        /// <summary>
        /// The setter raises the change event, so ShowCitizenTransferButton and
        /// TribesInDistrictConditional are re-read at once.
        /// </summary>
        public bool IsInTransferMode
        {
            get => _IsInTransferMode;
            set
            {
                _IsInTransferMode = value;
                InvokeEventModelViewChanged();
            }
        }

        /// <summary>
        /// Transfer mode lists every active tribe, even those with zero population; otherwise empty
        /// tribes are filtered out.
        /// </summary>
        [MVVMBiding]
        public List<PCCitizenTribeInfoInClusterModel> TribesInDistrictConditional =>
            IsInTransferMode ? TribesInDistrict : TribesInDistrictNoEmptyTribes;

        /// <summary>
        /// Returns a default pair when automation is already unlocked or no autonomy law was found;
        /// otherwise it returns the law's hyperlink data.
        /// </summary>
        [MVVMBiding]
        public KeyValuePair<PCHyperlinkAsset, String> AutoManagementLawHyperlink
        {
            get
            {
                if (_IsAutomaticModeUnlocked)
                    return default;

                return _LawForDistrictAutonomy ? _LawForDistrictAutonomy.GetHyperlinkData() : default;
            }
        }

        /// <summary>
        /// When automation is unlocked, only the plain description is shown. Otherwise that
        /// description is embedded, together with the law's name, in a "law needs to be unlocked"
        /// text.
        /// </summary>
        [MVVMBiding]
        public String AutoToggleTooltipDescription
        {
            get
            {
                if (_IsAutomaticModeUnlocked)
                    return LocalizationStaticKeys.CLUSTERSVIEW_AutomatizationDescription
                        .GetTranslationFromId();

                var dict = new Dictionary<string, string>
                {
                    {"LawName", _LawForDistrictAutonomy ?
                        _LawForDistrictAutonomy.Asset.Data.NameKey.GetTranslationFromId() : ""},
                    {"AdditionalDescription", LocalizationStaticKeys.CLUSTERSVIEW_AutomatizationDescription
                        .GetTranslationFromId()}
                };
                
                return LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_LawNeedsToBeUnlockedDescription
                    .GetTranslationFromId(dict);
            }
        }

        #region Overrides

        /// <summary>
        /// Unsubscribes before Model is replaced. A null argument returns after that step, so the
        /// old Model stays assigned but no longer triggers Refresh.
        /// </summary>
        public override void Set(PCCluster model)
        {
            if (Model)
                Model.ClusterCitizenManager.EventNonSerializedCitizensRefreshed -= Refresh;
            
            if (model == null)
                return;

            Model = model;
            // Hidden until the next call to SetShowCitizenTransferButtonBasedOnLastCluster.
            ShouldDisplayCitizenTransferButton = false;
            InitializeTribesInDistrict();
            
            // Uses SetIsOnWithoutNotify so syncing the toggle to the model does not call
            // ToggleAutoClusterManagement back.
            if (AutomaticClusterManagementToggle)
                AutomaticClusterManagementToggle
                    .SetIsOnWithoutNotify(Model.ClusterCitizenManager.WorkforceDistributor.WorkforceAutoAssigner
                        .Enabled);

            LawManager.GetState().LawsById.TryGetValue(LawManager.GetLawAssetSet().DistrictAutonomy.Data.ID,
                out _LawForDistrictAutonomy);

            _IsAutomaticModeUnlocked = model.ClusterCitizenManager.WorkforceDistributor
                .WorkforceAutoAssigner.CanEnable;

            InvokeEventModelViewChanged();

            // Removing before adding keeps a single subscription when Set is called again with the
            // same cluster.
            Model.ClusterCitizenManager.EventNonSerializedCitizensRefreshed -= Refresh;
            Model.ClusterCitizenManager.EventNonSerializedCitizensRefreshed += Refresh;
        }

        /// <summary>
        /// The argument is the other cluster in the transfer. The button is interactable only when
        /// both clusters have a usable pier and this district is active. The toggle is cleared for
        /// the same cluster or when transfer is impossible.
        /// </summary>
        public void SetShowCitizenTransferButtonBasedOnLastCluster(PCCluster cluster)
        {
            CitizenTransferButtonInteractable = IsTransferPossible(cluster, Model, BuildingManager) && IsDistrictActive;
            ShouldDisplayCitizenTransferButton = cluster != Model;

            if (cluster == Model || !CitizenTransferButtonInteractable)
                DisableTransferToggle();

            InvokeEventModelViewChanged();
        }

        /// <summary>
        /// Clears the transfer toggle whenever a different cluster is reported.
        /// </summary>
        public void SetTransferToggleState(PCCluster cluster)
        {
            if (cluster == Model) return;
            DisableTransferToggle();
        }

        #endregion


        #region ButtonFunctions

        private void OnEnable()
        {
            OnEnabled?.Invoke();
        }

        /// <summary>
        /// Also clears the transfer toggle, so a re-enabled view does not start in transfer state.
        /// </summary>
        private void OnDisable()
        {
            OnEnabled?.Invoke();
            DisableTransferToggle();
        }

        public void DisableTransferToggle()
        {
            if (TransferToggle)
            {
                TransferToggle.SetIsOnWithoutNotify(false);
                OnToggleTriggered?.Invoke();
            }
        }

        /// <summary>
        /// Reacts only to false, clearing the toggle; true is ignored.
        /// </summary>
        public void ChangeTransferToggleSateBasedOnTransferStatus(bool active)
        {
            if (active) return;
            DisableTransferToggle();
        }


        /// <summary>
        /// Writes straight to the model's auto-assigner, so a model must already be set.
        /// </summary>
        public void ToggleAutoClusterManagement(bool active)
        {
            Model.ClusterCitizenManager.WorkforceDistributor.WorkforceAutoAssigner
                .Enabled = active;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Returns false for any null argument or for identical clusters. Otherwise each cluster
        /// needs a pier assigned to it whose logistic tile is on an available region relative to
        /// that cluster's center tile.
        /// </summary>
        public static bool IsTransferPossible(PCCluster cluster1, PCCluster cluster2, PCBuildingManager buildingManager)
        {
            if (!(cluster1 && cluster2 && buildingManager))
                return false;

            if (cluster1 == cluster2)
                return false;

            // Keeps only the building instances of piers that are neither under construction nor
            // being deconstructed.
            var shipDecksManager = buildingManager.GetState().CreatedStructures.Piers
                .Where(p => !p.RootFunction.BuildingInstance.IsDuringConstruction &&
                            !p.RootFunction.BuildingInstance.IsDuringDeconstruction())
                .Select(p => p.RootFunction.BuildingInstance).ToList();

            var deckOnCluster1 = shipDecksManager.Any(p =>
                p.ClusterInfo.Cluster == cluster1 && p.LogisticPoint
                    .Tile.IsOnAvailableRegion(cluster1.CenterTile));
            var deckOnCluster2 = shipDecksManager.Any(p =>
                p.ClusterInfo.Cluster == cluster2 && p.LogisticPoint
                    .Tile.IsOnAvailableRegion(cluster2.CenterTile));

            return deckOnCluster1 && deckOnCluster2;
        }


        #endregion
    }
}
