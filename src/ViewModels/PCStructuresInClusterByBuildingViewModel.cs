/*
 * Presents one building type within one cluster. It counts that building's instances whose cluster
 * matches, merges the current states of their structures into one list without repeats, and keeps
 * both up to date. Set subscribes to the building manager's create and dispose events, then calls
 * RefreshModel, which rebuilds the filtered instance list and moves the state subscriptions onto
 * the new instances. A state change rebuilds only the state list, while creating or disposing an
 * instance of the same building runs a full refresh. When the row toggle is on, each refresh
 * raises the row click event again so that the opened list is rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PC.Extensions;
using UnityEngine.Events;
using UnityEngine.UI;
using VM.MVVM;
using Zenject;
using UnityEngine;

namespace PC.ViewModels
{
    public class PCStructuresInClusterByBuildingViewModel: MVVMGenericDefaultViewModel<Tuple<PCBuilding, PCCluster>>
    {

        #region Fields
        
        /// <summary>
        /// Raised with the model's building, either by the row click wrapper or by a refresh while
        /// the toggle is on.
        /// </summary>
        [SerializeField]
        private UnityEvent<PCBuilding> EventBuildingInRowClicked;

        [SerializeField]
        private Toggle BuildingToggle;
        
        [Inject]
        private PCBuildingManager BuildingManager;

        #endregion
        
        #region State
        
        private bool _ShowStructureStatuses;
        private LinkedList<PCStructureStateData.StructureState> _StrucureStates = new LinkedList<PCStructureStateData.StructureState>();
        
        #endregion
        
        #region VM Methods
        
        /// <summary>
        /// The tuple must be non-null and both of its items must convert to true.
        /// </summary>
        protected override bool IsModelNotNull()
        {
            return Model != null 
                   && Model.Item1
                   && Model.Item2;
        }

        public override void Set(Tuple<PCBuilding, PCCluster> model)
        {
            // Unsubscribes first so that repeated Set calls do not add the manager handlers twice,
            // which would make each event refresh twice.
            UnbindFromEvents();
            
            Model = model;
            
            if (IsModelNotNull())
            {
                BindToEvents();
            }
            // Runs even when the new model is invalid, so that subscriptions to the previous
            // instances' states managers are still dropped.
            RefreshModel();
        }
        
        private void RefreshModel()
        {
            // Must run before the list is replaced below; otherwise the old states managers would
            // keep calling OnStatesChanged.
            UnbindFromStatesManagers();
            
            if (!IsModelNotNull())
            {
                return;
            }

            // The ToList call takes a snapshot. Instances without ClusterInfo are skipped, and
            // only reference-equal clusters match.
            BuildingInstancesInCluster = Model.Item1.BuildingInstances
                .Where(b =>  b.ClusterInfo && b.ClusterInfo.Cluster == Model.Item2).ToList();
            BindToStatesManagers();
            
            RefreshBuildingStatuses();
            // Runs after the statuses are rebuilt, so the reopened list is raised against the
            // fresh data.
            RefreshOpenedList();
            InvokeEventModelViewChanged();
        }

        private void RefreshOpenedList()
        {
            // A toggle that is on means the row's list is open.
            if (BuildingToggle && BuildingToggle.isOn)
            {
                InvokeEventBuildingInRowClicked();
            }
        }
        
        private void UnbindFromStatesManagers()
        {
            // There is nothing to unsubscribe before the first refresh, or when no instance is in
            // the cluster.
            if (BuildingInstancesInCluster.IsNullOrEmpty())
            {
                return;
            }

            foreach (PCBuildingInstance pcBuildingInstance in BuildingInstancesInCluster)
            {
                if (GetStatesManager(pcBuildingInstance, out PCStructureStatesManager statesManager))
                {
                    statesManager.StateAdded -= OnStatesChanged;
                    statesManager.StateRemoved -= OnStatesChanged;
                }
            }
        }
        
        private void BindToStatesManagers()
        {
            if (BuildingInstancesInCluster.IsNullOrEmpty())
            {
                return;
            }

            foreach (PCBuildingInstance pcBuildingInstance in BuildingInstancesInCluster)
            {
                if (GetStatesManager(pcBuildingInstance, out PCStructureStatesManager statesManager))
                {
                    statesManager.StateAdded += OnStatesChanged;
                    statesManager.StateRemoved += OnStatesChanged;
                }
            }
        }

        /// <summary>
        /// Returns true only when the instance provides a structure and that structure has a states
        /// manager. The return uses the manager's conversion to bool.
        /// </summary>
        bool GetStatesManager(PCBuildingInstance buildingInstance, out PCStructureStatesManager statesManager)
        {
            PCStructureInstance structurestructureInstance = buildingInstance.ProvideStructureInstance;
            statesManager = structurestructureInstance
                ? structurestructureInstance.StatesManager
                : null;

            return statesManager;
        }
        
        private void RefreshBuildingStatuses()
        {
            _StrucureStates.Clear();
            _ShowStructureStatuses = false;
            bool ShowStructureStatusesInternal = false;
            
            foreach (PCBuildingInstance pcBuildingInstance in BuildingInstancesInCluster)
            {
                if (GetStatesManager(pcBuildingInstance, out PCStructureStatesManager statesManager))
                {
                    foreach (var state in statesManager.CurrentStates)
                    {
                        // Any state at all turns the flag on; states are not filtered here.
                        if (!ShowStructureStatusesInternal)
                        {
                            ShowStructureStatusesInternal = true;
                        }
                        
                        // Removes repeats across instances. For example, instance A with states X
                        // and Y plus instance B with Y and Z gives X, Y, Z in first-seen order.
                        // Contains scans the whole linked list.
                        if (!_StrucureStates.Contains(state))
                        {
                            _StrucureStates.AddLast(state);
                        }
                    }
                }
            }

            _ShowStructureStatuses = ShowStructureStatusesInternal;
        }
        #endregion

        #region Events Handling

        /// <summary>
        /// Rebuilds only the state list; the instance list and its subscriptions stay as they are.
        /// </summary>
        private void OnStatesChanged(PCStructureStatesManager a, PCStructureStateData.StructureState __)
        {
            RefreshBuildingStatuses();
            InvokeEventModelViewChanged();
        }
        
        #endregion
        
        #region Input

        [MVVMBiding]
        public string BuildingName => Model.Item1.GetNameKey().GetTranslationFromId();
        
        [MVVMBiding]
        public Sprite BuildingIcon => Model.Item1.GetIcon();

        private IEnumerable<PCBuildingInstance> BuildingInstancesInCluster { get; set; }

        /// <summary>
        /// For example, three matching instances give "x3".
        /// </summary>
        [MVVMBiding]
        public string CounterText => !Model.Item1
            ? "x0"
            : $"x{BuildingInstancesInCluster.Count()}";

        [MVVMBiding]
        public bool ShowCounter => BuildingInstancesInCluster.Any();
        
        [MVVMBiding]
        public IBuildableArchetype BuildingArchetype => Model.Item1;

        [MVVMBiding] 
        public bool ShowStructureStatuses => _ShowStructureStatuses;
        
        [MVVMBiding] 
        public LinkedList<PCStructureStateData.StructureState> StrucureStates => _StrucureStates;

        #endregion
        
        #region Wrappers

        public void InvokeEventBuildingInRowClicked() => EventBuildingInRowClicked?.Invoke(Model.Item1);

        #endregion
        
        #region Bind To Events

        private void OnBuildingInstanceCreated(PCBuildingInstance buildingInstance)
        {
            // The manager raises this for every building, so only instances of this row's building
            // trigger a refresh.
            if (buildingInstance.ProvideBuilding != Model.Item1) // is not building in list
            {
                return;
            }

            // A full refresh also re-subscribes, so the new instance's state changes are tracked.
            RefreshModel();
        }
        
        private void OnBuildingInstanceRemoved(PCBuildingInstance buildingInstance)
        {
            if (buildingInstance.ProvideBuilding != Model.Item1) // is not building in list
            {
                return;
            }

            // Refreshing drops the disposed instance from the count and from the merged states.
            RefreshModel();
        }
        
        #endregion

        /// <summary>
        /// Removes both the manager subscriptions and the per-instance subscriptions before the
        /// model is dropped.
        /// </summary>
        private void OnDisable()
        {
            UnbindFromEvents();
            UnbindFromStatesManagers();
            
            Model = null;
        }

        private void BindToEvents()
        {
            // The handlers are attached to whatever GetState returns at this moment, and
            // UnbindFromEvents detaches them through the same call.
            BuildingManager.GetState().EventBuildingInstanceCreated += OnBuildingInstanceCreated;
            BuildingManager.GetState().BuildingInstanceDisposedEvent += OnBuildingInstanceRemoved;
        }

        private void UnbindFromEvents()
        {
            BuildingManager.GetState().EventBuildingInstanceCreated -= OnBuildingInstanceCreated;
            BuildingManager.GetState().BuildingInstanceDisposedEvent -= OnBuildingInstanceRemoved;
        }
        
    }
    
    
}
