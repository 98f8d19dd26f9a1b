using System;
using System.Collections.Generic;
using System.Linq;
using ModestTree;
using PC;
using PC.Citizens;
using PC.Citizens.Needs;
using PC.Traits;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
#if UNITY_EDITOR
    [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "InconsistentNaming")]
#endif
    public class PCInfluenceViewModel : MVVMViewModel
    {
        public UnityEvent<PCFloatingValueModel> EventInfluenceChanged;

        [Inject] private PCCitizenInfluenceManager CitizenInfluenceManager;
        [Inject] private PCDefaults Defaults;
        [Inject] private PCCitizenManager CitizenManager;
        [Inject] private IGameManager GameManager;
        [Inject] private PCTraitsManager TraitsManager;
        [SerializeField] private bool SetOnAwake;

        private bool Initialized;

        [SerializeField] private Sprite InfluenceIcon;

        [MVVMBiding] public int InfluenceValue { get; set; }

        [MVVMBiding]
        public float InfluenceFillAmount =>
            CitizenInfluenceManager.Influence / (float) Defaults.Data.MaxInfluenceValue;

        [MVVMBiding]
        public string InfluenceValueString => string.Format($"{CitizenInfluenceManager.Influence}");

        [MVVMBiding]
        public string InfluenceGrowth =>
            string.Format($"<sprite name=\"IconInfluence\"> {CitizenInfluenceManager.GetInfluenceGrowth()}");

        [MVVMBiding]
        public string LeisureSatisfactionInPopulationPercentageString
        {
            get
            {
                string text = "";
                foreach (PCCitizenTribe tribe in CitizenManager.GetActiveTribes())
                {
                    if (!text.IsNullOrEmpty())
                    {
                        text += "\n";
                    }

                    text += tribe.GetName() + ": " +
                        tribe.InfluenceManager.GetPartialInfluenceGrowthFromTribe(tribe).ToString("0.0");
                }

                return text;
            }
        }

        [MVVMBiding]
        public List<PCTraitInstance> ModifyInfluenceIncreaseActiveTraits =>
            TraitsManager.GetActivatedTraitsByType(PCDataTraitsTuple.EFunctionalType.ModifyInfluenceIncrease, true);

        private void Awake()
        {
            if (SetOnAwake)
            {
                Set();
            }
        }

        private void Initialize()
        {
            if (Initialized)
            {
                return;
            }

            GameManager.EventGameReadyToPlay -= Initialize;
            Initialized = true;
            InfluenceValue = CitizenInfluenceManager.Influence;
            // note: need to -= and += respectively so the events are not added twice in case this component gets enabled after having been disabled
            CitizenInfluenceManager.EventNonSerializedInfluenceChanged -= HandleEventInfluenceChanged;
            CitizenInfluenceManager.EventNonSerializedInfluenceChanged += HandleEventInfluenceChanged;
            foreach (var tribe in CitizenManager.GetState().Tribes)
            {
                tribe.TribeCitizensManager.CitizenCountUpdated -= InvokeEventModelViewChanged;
                tribe.TribeCitizensManager.CitizenCountUpdated += InvokeEventModelViewChanged;
                tribe.TribeCitizensManager.EventCitizenStatusChanged -= HandleStatusChanged;
                tribe.TribeCitizensManager.EventCitizenStatusChanged += HandleStatusChanged;
                tribe.EventNonSerializedNeedValueChanged -= HandleNeedChanged;
                tribe.EventNonSerializedNeedValueChanged += HandleNeedChanged;
                tribe.TribeTraitsManager.EventNonSerializedInfluenceGainChanged -= InvokeEventModelViewChanged;
                tribe.TribeTraitsManager.EventNonSerializedInfluenceGainChanged += InvokeEventModelViewChanged;
            }

            InvokeEventModelViewChanged();
        }

        private void OnDestroy()
        {
            GameManager.EventGameReadyToPlay -= Initialize;
            if (!Initialized)
            {
                return;
            }

            CitizenInfluenceManager.EventNonSerializedInfluenceChanged -= HandleEventInfluenceChanged;
            foreach (var tribe in CitizenManager.GetState().Tribes)
            {
                tribe.TribeCitizensManager.CitizenCountUpdated -= InvokeEventModelViewChanged;
                tribe.TribeCitizensManager.EventCitizenStatusChanged -= HandleStatusChanged;
                tribe.EventNonSerializedNeedValueChanged -= HandleNeedChanged;
                tribe.TribeTraitsManager.EventNonSerializedInfluenceGainChanged -= InvokeEventModelViewChanged;
            }
        }

        private void HandleEventInfluenceChanged()
        {
            int newValue = CitizenInfluenceManager.Influence;
            int deltaInfluence = newValue - InfluenceValue;
            PCFloatingValueModel model = new PCFloatingValueModel
            {
                Icon = InfluenceIcon,
                Value = deltaInfluence
            };

            EventInfluenceChanged?.Invoke(model);
            InfluenceValue = newValue;
            InvokeEventModelViewChanged();
        }

        private void HandleStatusChanged(PCCitizenTribe tribe, PCCitizenStatusInstance status)
        {
            if (status.GetId().Contains("Leisure"))
            {
                InvokeEventModelViewChanged();
            }
        }

        private void HandleNeedChanged(PCCitizenTribe tribe, PCCitizenNeedInstance need)
        {
            if (need.Data.ID.Contains("Leisure"))
            {
                InvokeEventModelViewChanged();
            }
        }

        public void Set()
        {
            if (GameManager.IsGameReadyToPlay())
            {
                Initialize();
            }
            else
            {
                GameManager.EventGameReadyToPlay += Initialize;
            }
        }

        protected override bool IsModelNotNull()
        {
            return CitizenInfluenceManager != null;
        }
    }
}
