/*
 * Lists the distinct buildings that have instances in a cluster and groups them into rows for
 * display. Set rebuilds the list from the cluster's building instances and subscribes to the
 * building manager's created and disposed events, so the list follows instances added to or
 * removed from this cluster. OnDisable unsubscribes and drops the model. Derelict buildings,
 * buildings that use group deposit production and IDs in BuildingIdsToExcludeFromPanel are left
 * out, and each building appears once however many instances it has.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
    public class PCStructuresInClusterViewModel : MVVMGenericDefaultViewModel<PCCluster>
    {
        [Zenject.Inject] private PCBuildingManager BuildingManager;

        [SerializeField] private List<string> BuildingIdsToExcludeFromPanel = new List<string>();
        private List<PCBuilding> _BuildingsInCluster = new List<PCBuilding>();
        [SerializeField] private int NumberOfBuildingsInOneRow = 2;
        private List<PCStructuresInClusterRowModel> _BuildingsInClusterOneRowModelList = new List<PCStructuresInClusterRowModel>();

        PCClusterBuildingManager ClusterBuildingManager => Model.ClusterBuildingManager;
        /// <summary>
        /// The initial fill passes false, so the view gets one refresh at the end instead of one
        /// per building.
        /// </summary>
        public override void Set(PCCluster model)
        {
            UnbindFromEvents();
            Model = model;

            _BuildingsInCluster.Clear();
            foreach (var buildingInstance in ClusterBuildingManager.BuildingInstances)
                AddBuildingToListConditional(buildingInstance, false);

            BindToEvents();
            InvokeEventModelViewChanged();
        }

        [MVVMBiding]
        public List<PCStructuresInClusterRowModel> BuildingsInClusterOneRowModelList
        {
            // Rebuilds the rows on every read by chunking the list in order. A new row starts at
            // each multiple of NumberOfBuildingsInOneRow, and a row is appended when it fills up
            // or at the last building. For example, five buildings at 2 per row give rows of 2, 2
            // and 1, and an empty list gives no rows. The same list object is cleared and returned
            // each time.
            get
            {
                _BuildingsInClusterOneRowModelList.Clear();
                PCStructuresInClusterRowModel currentRowModel = new PCStructuresInClusterRowModel(Model);

                for (int i = 0; i < _BuildingsInCluster.Count; i++)
                {
                    if (i % NumberOfBuildingsInOneRow == 0)
                        currentRowModel = new PCStructuresInClusterRowModel(Model);

                    currentRowModel.BuildingsInOneRow.Add(_BuildingsInCluster[i]);

                    if (i % NumberOfBuildingsInOneRow == NumberOfBuildingsInOneRow - 1 || i == _BuildingsInCluster.Count - 1)
                        _BuildingsInClusterOneRowModelList.Add(currentRowModel);
                }

                return _BuildingsInClusterOneRowModelList;
            }
        }

        /// <summary>
        /// Skips buildings that are filtered out or already listed, and raises a refresh only when
        /// a building is actually added and the caller asked for it.
        /// </summary>
        void AddBuildingToListConditional(PCBuildingInstance buildingInstance, bool callModelChanged = true)
        {
            var building = buildingInstance.ProvideBuilding;

            if (building.IsDerelict || building.Asset.Data.UseGroupForDepositProduction)
                return;

            if (_BuildingsInCluster.Contains(building) || BuildingIdsToExcludeFromPanel.Contains(building.Asset.Data.ID))
                return;

            _BuildingsInCluster.Add(building);

            if (callModelChanged)
                InvokeEventModelViewChanged();
        }

        void RemoveBuildingFromListIfNoInstancesExist(PCBuildingInstance buildingInstance)
        {
            var building = buildingInstance.ProvideBuilding;

            int index = _BuildingsInCluster.FindIndex(b => b == building);

            // The building stays listed while any instance of it remains in this cluster, and
            // nothing happens if it was never listed.
            if (index < 0 || building.BuildingInstances.Any(ClusterBuildingManager.BuildingInstances.Contains)) 
                return;
            
            _BuildingsInCluster.RemoveAt(index);
            InvokeEventModelViewChanged();
        }

        void OnBuildingInstanceCreated(PCBuildingInstance buildingInstance)
        {
            // Ignores the event when there is no model, such as after OnDisable, or when the
            // instance is not among this cluster's building instances.
            if (Model == null || !ClusterBuildingManager.BuildingInstances.Contains(buildingInstance))
                return;

            AddBuildingToListConditional(buildingInstance);
        }

        void OnBuildingInstanceRemoved(PCBuildingInstance buildingInstance)
        {
            RemoveBuildingFromListIfNoInstancesExist(buildingInstance);
        }

        void OnDisable()
        {
            UnbindFromEvents();
            Model = null;
        }

        void BindToEvents()
        {
            BuildingManager.GetState().EventBuildingInstanceCreated += OnBuildingInstanceCreated;
            BuildingManager.GetState().BuildingInstanceDisposedEvent += OnBuildingInstanceRemoved;
        }

        void UnbindFromEvents()
        {
            BuildingManager.GetState().EventBuildingInstanceCreated -= OnBuildingInstanceCreated;
            BuildingManager.GetState().BuildingInstanceDisposedEvent -= OnBuildingInstanceRemoved;
        }
    }
}
