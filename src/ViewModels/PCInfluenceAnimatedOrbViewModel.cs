/*
 * Shows the influence manager's current influence as a number, as a string and as a fill fraction
 * of the maximum. Bindings and an inspector event are re-notified whenever the manager reports an
 * influence change. Set subscribes once and fires immediately; it runs from Awake when SetOnAwake
 * is on, otherwise it has to be called before updates arrive. OnDestroy unsubscribes.
 */
using PC.Citizens;
using UnityEngine;
using UnityEngine.Events;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
    public class PCInfluenceAnimatedOrbViewModel : MVVMViewModel
    {
        [Inject] private PCCitizenInfluenceManager CitizenInfluenceManager;
        [Inject] private PCDefaults Defaults;
        
        [SerializeField] private bool SetOnAwake = false;

        /// <summary>
        /// Guards against subscribing twice and tells OnDestroy whether there is a subscription to
        /// remove.
        /// </summary>
        private bool Initialized = false;
        
        public UnityEvent InfluenceChangeEvent;
        
        [MVVMBiding]
        public int InfluenceValueAnimated => CitizenInfluenceManager.Influence;
        
        [MVVMBiding]
        public float InfluenceFillAmountAnimated =>  CitizenInfluenceManager.Influence / (float) Defaults.Data.MaxInfluenceValue;
        
        [MVVMBiding]
        public string InfluenceValueStringAnimated => $"{CitizenInfluenceManager.Influence}";
        
        private void Awake()
        {
            if (SetOnAwake)
            {
                Set();
            }
        }

        private void OnDestroy()
        {
            if (Initialized)
            {
                CitizenInfluenceManager.EventNonSerializedInfluenceChanged -= RaiseInfluenceChangeEvent;
                Initialized = false;
            }
        }

        public void Set()
        {
            if (Initialized) return;
            
            CitizenInfluenceManager.EventNonSerializedInfluenceChanged += RaiseInfluenceChangeEvent;
            // Fired right away so bindings show the current influence without waiting for a
            // change.
            RaiseInfluenceChangeEvent();
            Initialized = true;
        }
        
        private void RaiseInfluenceChangeEvent()
        {
            InfluenceChangeEvent?.Invoke();
            this.InvokeEventModelViewChanged();
        }

        protected override bool IsModelNotNull()
        {
            return CitizenInfluenceManager != null;
        }
    }
}
