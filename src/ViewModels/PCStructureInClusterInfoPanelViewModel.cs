using System;
using System.Collections.Generic;
using System.Linq;
using PC.Citizens;
using PC.TerrainGrid;
using VM.MVVM;
using Zenject;
using PC.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace PC.ViewModels
{
    public class PCStructureInClusterInfoPanelViewModel : MVVMGenericDefaultViewModel<Tuple<PCStructureInstance, int>>
    {
        #region Fields

        [InjectOptional]
        private LazyInject<PCTerrainGridController> GridController;

        [Inject]
        private PCStructureStatesDataManager StatesDataManager;

        [Inject]
        private IUIController UiController;
        
        [SerializeField]
        private Toggle ThisToggle;

        #endregion

        #region State

        private string _StructureWorkforceLabel = "";
        private string _ServiceBuildingLabel = "";
        private string _ShelterBuildingLabel = "";
        private bool _ShowStructureStatuses;
        private bool _ShowWorkforceLabelWarning;
        private LinkedList<PCStructureStateData.StructureState> _StrucureStates = new LinkedList<PCStructureStateData.StructureState>();
        private PCStructureContentUsageSlots _UsageSlots;
        private PCBuildingFunctionModuleCitizensHolder _CitizenHolder;
        
        
        #endregion
        

        #region VM Methods

        protected override bool IsModelNotNull()
        {
            return Model != null 
                   && Model.Item1;
        }

        public override void Set(Tuple<PCStructureInstance, int> model)
        { 
            if (Model != null && !Model.Equals(model) && ThisToggle) // if different options, turn off toggle
            {
                ThisToggle.SetIsOnWithoutNotify(false);
            }
            
            UnbindFromEvents();
            
            ShowWorkforceStoppedLabel = false;
            ShowServiceBuildingStatus = false;
            ShowShelterBuildingStatus = false;

            Model = model;
            
            RefreshBuildingStatuses();

            _StructureWorkforceLabel = GetWorkforceLabel();

            if (!ShowStructureWorkforceLabel)
            {
                _ShelterBuildingLabel = GetShelterLabel();
            }

            if (!ShowShelterBuildingStatus && !ShowStructureWorkforceLabel)
            {
                _ServiceBuildingLabel = GetServiceBuildingLabel();
            }

            BindToEvents();

            if (UiController.IsBuildingPanelActive(out var structureInstance))
            {
                SetToggleStateIfBuildingIsSelectedConditional(structureInstance, true);
            }

            InvokeEventModelViewChanged();
        }

        private void SetToggleStateIfBuildingIsSelectedConditional(PCStructureInstance selectedStructure, bool overrideIfDisabled = false)
        {
            if (!gameObject.activeInHierarchy && !overrideIfDisabled)
            {
                return;
            }
            
            if (selectedStructure && Model != null && Model.Item1 && selectedStructure == Model.Item1)
            {
                ThisToggle.SetIsOnWithoutNotify(true);
            }
            else
            {
                if (ThisToggle.isOn)
                {
                    ThisToggle.SetIsOnWithoutNotify(false);
                }
            }
        }
        
        public void SetToggleStateIfBuildingIsSelectedAndItemActive(PCStructureInstance selectedStructure)
        {
            SetToggleStateIfBuildingIsSelectedConditional(selectedStructure);
        }
        
        public void SetToggleOffIfSameStructure(PCStructureInstance selectedStructure)
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            
            if (selectedStructure && Model != null && Model.Item1 && selectedStructure == Model.Item1 && ThisToggle.isOn)
            {
                ThisToggle.SetIsOnWithoutNotify(false);
            }
        }
        
        #endregion

        #region Input

        [MVVMBiding] 
        public string StructureName => Model.Item1.GetNameKey().GetTranslationFromId();
        
        [MVVMBiding]
        public string StructureIndex => Model.Item2 + ".";
        
        [MVVMBiding]
        public bool ShowStructureWorkforceLabel => !_StructureWorkforceLabel.IsNullOrEmpty();
        
        [MVVMBiding]
        public bool ShowWorkforceStoppedLabel { get; set; }
        
        [MVVMBiding]
        public bool ShowServiceBuildingStatus { get; set; }
        
        [MVVMBiding]
        public bool ShowShelterBuildingStatus { get; set; }
        
        [MVVMBiding]
        public string StructureWorkforceLabel => _StructureWorkforceLabel;

        [MVVMBiding]
        public string ServiceBuildingLabel => _ServiceBuildingLabel;
        
        [MVVMBiding]
        public string ShelterBuildingLabel => _ShelterBuildingLabel;

        [MVVMBiding] 
        public bool ShowStructureStatuses => _ShowStructureStatuses;
        
        [MVVMBiding]
        public bool ShowWorkforceLabelWarning => _ShowWorkforceLabelWarning;

        [MVVMBiding] 
        public LinkedList<PCStructureStateData.StructureState> StrucureStates => _StrucureStates;

        #endregion

        #region Getters

        private PCBuildingInstance BuildingInstance
        {
            get
            {
                if (!IsModelNotNull())
                {
                    return null;
                }
                
                return Model.Item1
                    ? Model.Item1.BuildingInstance
                    : null;
            }
        }

        private PCCitizenWorkforce Workforce
#if UNITY_EDITOR
#pragma warning disable IDE0031 // do not use the `... != null ? ... : ...` construct
#endif
        => Model.Item1.BuildingInstance != null
            ? Model.Item1.BuildingInstance.GetPrimaryWorkforce()
            : null;
#if UNITY_EDITOR
#pragma warning restore IDE0031 // use the `... != null ? ... : ...` construct
#endif
#endregion
        
        #region User Action Methods

        public void SelectStructureInstanceOnMap(bool toggleState)
        {
            if (toggleState)
            {
                GridController.Value.RequestFocusOnStructureInstance(Model.Item1);
            }
            else
            {
                GridController.Value.RequestDeselectCurrentStructureInstance();
            }
        }

        #endregion

        #region Local Methods

        private void RefreshBuildingStatuses()
        {
            _StrucureStates.Clear();
            _ShowStructureStatuses = false;
            bool ShowStructureStatusesInternal = false;
            if (!Model.Item1)
            {
                return;
            }
            
            PCStructureStateData stateData = default;
            foreach (PCStructureStateData.StructureState structureState in Model.Item1.StatesManager.CurrentStates)
            {
                if (StatesDataManager.TryGetStateData(structureState, out stateData))
                {
                    if (stateData.Icon)
                    {
                        _StrucureStates.AddLast(structureState);
                        if (!ShowStructureStatusesInternal)
                        {
                            ShowStructureStatusesInternal = true;
                        }
                    }
                }
            }

            _ShowStructureStatuses = ShowStructureStatusesInternal;
        }

        private string GetServiceBuildingLabel()
        {
            ShowServiceBuildingStatus = BuildingInstance != null &&
                                        (BuildingInstance.IsNeededServiceProviderBuilding()
                                         || BuildingInstance.IsHealthCareBuilding());
            
            if (!ShowServiceBuildingStatus)
            {
                return string.Empty;
            }
            
            _UsageSlots = BuildingInstance.GetUsageSlots();
            if (!_UsageSlots)
            {
                return string.Empty;
            }
            
            int currentResidents = _UsageSlots.ActiveUsers.Count;
            int maxResidents = _UsageSlots.SlotsCount;
            
            return $"<sprite name=\"IconCitizens\" tint=1> {currentResidents}/{maxResidents}";
        }
        
        private string GetShelterLabel()
        {
            ShowShelterBuildingStatus = false;
            IPCBuildingFunctionModuleShelterCitizensHolderProvider provider = BuildingInstance != null
                ? BuildingInstance.GetFunctionInstanceByType<IPCBuildingFunctionModuleShelterCitizensHolderProvider>()
                : null;
            PCBuildingFunctionCitizenShack shackModule = BuildingInstance != null
                ? BuildingInstance.GetFunctionInstanceByType<PCBuildingFunctionCitizenShack>()
                : null;
            if (provider != null)
            {
                _CitizenHolder = provider.CitizensHolderModule;
            }
            else if(shackModule)
            {
                _CitizenHolder = shackModule.CitizensHolderModule;
            }
            else
            {
                _CitizenHolder = null;
                return string.Empty;
            }

            if (!_CitizenHolder)
            {
                return string.Empty;
            }

            ShowShelterBuildingStatus = true;
            
            return $"<sprite name=\"IconCitizens\" tint=1> {_CitizenHolder.SlotsInUse}/{_CitizenHolder.TotalSlots}";
        }
        
        private string GetWorkforceLabel()
        {
            ShowWorkforceStoppedLabel = false;
            if (!BuildingInstance)
            {
                return string.Empty;
            }

            IReadOnlyList<PCCitizenWorkforce> workforces = BuildingInstance.GetWorkforces();
            if (workforces == null)
            {
                return string.Empty;
            }

            int currentWorkforceCount = workforces.Sum(w => w ? w.GetTotalWorkforceCount() : 0);
            int maxWorkforceCount = workforces.Sum(w=> w ? w.GetWorkforceSlots() : 0);
            
            string GetLabel(int current, int total, bool stopped, string additionalPrefix)
            {
                if (total > 0 && !stopped)
                {
                    var currentColor = current <= 0 ? "<color=#FF564B>" : "";
                    return currentColor + additionalPrefix + $"<sprite name=\"IconCitizens\" tint=1> {current}/{total}";
                }
                    
                return string.Empty;
            }
            
            var primaryWorkforce = Model.Item1.BuildingInstance.GetPrimaryWorkforce();
            bool isWorkStopped = primaryWorkforce && primaryWorkforce.IsWorkStopped;
            ShowWorkforceStoppedLabel = isWorkStopped;
            string additionalPrefix = primaryWorkforce && (primaryWorkforce.IsEmergencyShiftActive || primaryWorkforce.IsEmergencyShiftEnabled)
                ? "<sprite name=\"IconEmergencyShift\" tint=1> "
                : "";
            
            _ShowWorkforceLabelWarning = currentWorkforceCount <= 0 && !isWorkStopped;
            return GetLabel(currentWorkforceCount, maxWorkforceCount, isWorkStopped, additionalPrefix);
        }
        
        #endregion
        
        #region Events Handling

        private void OnStatesChanged(PCStructureStatesManager a, PCStructureStateData.StructureState __)
        {
            RefreshBuildingStatuses();
            InvokeEventModelViewChanged();
        }
        
        private void OnDisable()
        {
            UnbindFromEvents();
            Model = null;
            if (ThisToggle)
            {
                ThisToggle.SetIsOnWithoutNotify(false);
            }
        }
        
        private void UnbindFromEvents()
        {
            if (_CitizenHolder)
            {
                _CitizenHolder.EventCitizenAdded -= OnEventCitizensInShelterChanged;
                _CitizenHolder.EventCitizenRemoved -= OnEventCitizensInShelterChanged;
                _CitizenHolder.EventAccommodatedCitizensValueChanged -= OnEventCitizensInShelterChanged;
            }

            if (_UsageSlots)
            {
                _UsageSlots.EventUserAddedAsActive -= OnEventCitizensInServiceBuildingChanged;
                _UsageSlots.EventUserRemoved -= OnEventCitizensInServiceBuildingChanged;
            }
            
            if (Model == null || !Model.Item1)
            {
                return;
            }
            
            Model.Item1.StatesManager.StateAdded -= OnStatesChanged;
            Model.Item1.StatesManager.StateRemoved -= OnStatesChanged;
            
            if (Workforce)
            {
                Workforce.EventWorkforceValueChanged -= OnEventWorkforceChanged;
                Workforce.EventNonSerializedEmergencyShiftEnabledChanged -= OnEventEmergencyShiftChanged;
            }
            
        }

        private void OnEventCitizensInShelterChanged(PCCitizen a)
        {
            RefreshCitizensInShelter();
        }
        
        private void OnEventCitizensInShelterChanged(PCBuildingFunctionModuleCitizensHolder a)
        {
            RefreshCitizensInShelter();
        }

        private void RefreshCitizensInShelter()
        {
            _ShelterBuildingLabel = GetShelterLabel();
            InvokeEventModelViewChanged();
        }
        
        private void OnEventCitizensInServiceBuildingChanged(PCStructureContentUsageSlots _, PCCitizen a)
        {
            RefreshCitizensInServiceBuilding();
        }

        private void RefreshCitizensInServiceBuilding()
        {
            _ServiceBuildingLabel = GetServiceBuildingLabel();
            InvokeEventModelViewChanged();
        }        
        
        private void OnEventWorkforceChanged(PCCitizenWorkforce a)
        {
            OnEventEmergencyShiftChanged();
        }

        private void OnEventEmergencyShiftChanged()
        {
            _StructureWorkforceLabel = GetWorkforceLabel();
            InvokeEventModelViewChanged();
        }

        #endregion

        private void BindToEvents()
        {
            Model.Item1.StatesManager.StateAdded += OnStatesChanged;
            Model.Item1.StatesManager.StateRemoved += OnStatesChanged;
                
            if (Workforce && ShowStructureWorkforceLabel)
            {
                Workforce.EventWorkforceValueChanged += OnEventWorkforceChanged;
                Workforce.EventNonSerializedEmergencyShiftEnabledChanged += OnEventEmergencyShiftChanged;
            }
            
            if (_CitizenHolder && ShowShelterBuildingStatus)
            {
                _CitizenHolder.EventCitizenAdded += OnEventCitizensInShelterChanged;
                _CitizenHolder.EventCitizenRemoved += OnEventCitizensInShelterChanged;
                _CitizenHolder.EventAccommodatedCitizensValueChanged += OnEventCitizensInShelterChanged;
            }
            
            if (_UsageSlots && ShowServiceBuildingStatus)
            {
                _UsageSlots.EventUserAddedAsActive += OnEventCitizensInServiceBuildingChanged;
                _UsageSlots.EventUserRemoved += OnEventCitizensInServiceBuildingChanged;
            }
        }
    }
}
