/*
 * Presents one tribe's leisure state: fulfillment percentage, fulfilled citizen count, influence
 * per day, emblem, and the preference colour and icon of an optionally assigned leisure
 * fulfillment. Set detaches from the previous tribe, then subscribes to the citizen manager
 * state's status-changed event and to the tribe's need-changed event. Both events go through a
 * check that refreshes only when the event concerns this tribe. The tribe toggle is synced to the
 * tribe held by a referenced citizen-manager view model without firing its change callback. A
 * public method forwards the tribe through a serialized UnityEvent.
 */
using PC.Citizens;
using UnityEngine;
using VM.MVVM;
using PC.Commands;
using UnityEngine.UI;
using Zenject;
using PC;
using PC.Citizens.Needs;
using PC.ViewModels.Citizens.Need;
using PC.Extensions;
using Sirenix.OdinInspector;
using UnityEngine.Events;
using static PC.PCManagerWithState<PC.Citizens.PCCitizenManagerState>;
using static PC.Citizens.Needs.PCCitizenNeedsDataManager;

namespace PC.ViewModels
{
    public class PCTribeLeisureViewModel : MVVMGenericDefaultViewModel<PCCitizenTribe>
    {
        [SerializeField] private UnityEvent<PCCitizenTribe> EventProvideTribeModel;
        
        [SerializeField]
        private Toggle TribeToggle;
        [SerializeField]
        private PCCitizenManagerViewModel CitizenManagerReferece;
        
        [Inject]
        private PCCitizenInfluenceManager CitizenInfluenceManager;
        [Inject]
        private PCCitizenManager CitizenManager;

        private PCCitizenFulfillmentInstance _LeisureFulfillment;

        private int PopulationValue => Model.TribeCitizensManager.GetTotalCitizensCount(true);
        
        [MVVMBidingAttribute]
        public float LeisureFulfillmentPercentage => Model.CurrentLeisureFulfillmentPercentage;

        [MVVMBidingAttribute]
        public string LeisureFulfilledCitizensString => Model.CitizenCountWithFulfilledLeisureNeed.ToString();

        [MVVMBidingAttribute]
        public string LeisureWithPopulationLabel => LeisureFulfillmentPercentageString;
        [MVVMBidingAttribute]
        public string PopulationValueString => "";
        
        [MVVMBidingAttribute]
        public string LeisureFulfillmentPercentageString => Mathf.FloorToInt(LeisureFulfillmentPercentage * 100).ToString() + "%";
        [MVVMBidingAttribute]
        public string SatisfiedPopulationLabel => "";

        [MVVMBidingAttribute]
        public string InfluencePerDayString => CitizenInfluenceManager.GetPartialInfluenceGrowthFromTribe(Model).ToString("0");

        [MVVMBidingAttribute]
        public Sprite TribeIcon => Model.EmblemIcon;
        private void SetToggleIfSelectedTribeIsSame(PCCitizenTribe tribeConsidered)
        {
            if (!TribeToggle) return;
            // The toggle is only ever switched on here. A different or missing tribe leaves its
            // state unchanged.
            if (tribeConsidered && tribeConsidered == Model)
                //make it disable instead of OnValueChanged
                if (!TribeToggle.isOn)
                    TribeToggle.SetIsOnWithoutNotify(true);
        }

        [MVVMBidingAttribute]
        public PCCitizenFulfillmentInstance LeisureFulfillment
        {
            get => _LeisureFulfillment;
            set
            {
                _LeisureFulfillment = value;
                // Assigning a fulfillment raises a refresh, so the dependent colour and icon are
                // read again.
                InvokeEventModelViewChanged();
            }
        }

        [MVVMBidingAttribute] public Color FulfillmentPreferenceColor =>
            LeisureFulfillment
                ? CitizenManager.NeedDataManager.CitizenNeedsVisualDefinition.ColorByFulfillmentPreferenceType[
                    Model.GetTribeFulfillmentPreferenceType(LeisureFulfillment)]
                : Color.clear;

        [MVVMBidingAttribute] public Sprite FulfillmentPreferenceIcon =>
            LeisureFulfillment
                ? CitizenManager.NeedDataManager.CitizenNeedsVisualDefinition.IconByFulfillmentPreferenceType[
                    Model.GetTribeFulfillmentPreferenceType(LeisureFulfillment)]
                : default;

        public override void Set(PCCitizenTribe model)
        {
            // Detaching uses the current Model, so it has to run before Model is replaced.
            UnbindFromEvents();
            // A null model returns after unsubscribing. Model keeps the old tribe, but the view no
            // longer receives its updates.
            if (!model) return;
            Model = model;
            // GetState() is called again when unbinding. Both calls need to return the same
            // object, or the handler is not removed.
            CitizenManager.GetState().EventCitizenStatusChanged += RefreshIfSameTribe;
            model.EventNonSerializedNeedValueChanged += HandleNeedChanged;
            InvokeEventModelViewChanged();
            // Syncing happens only when a citizen-manager reference is assigned.
            if (CitizenManagerReferece) SetToggleIfSelectedTribeIsSame(CitizenManagerReferece.TribeConsidered);
        }

        private void OnDisable()
        {
            UnbindFromEvents();
        }

        private void UnbindFromEvents()
        {
            // With no model, nothing has been subscribed yet.
            if (!Model) return;
            CitizenManager.GetState().EventCitizenStatusChanged -= RefreshIfSameTribe;
            Model.EventNonSerializedNeedValueChanged -= HandleNeedChanged;
        }

        private void RefreshIfSameTribe(PCCitizenTribe tribe)
        {
            // Status changes for other tribes are ignored.
            if (tribe == Model)
                InvokeEventModelViewChanged();
        }

        private void HandleNeedChanged(PCCitizenTribe tribe, PCCitizenNeedInstance need)
        {
            // The need argument is not used. Any need change on this tribe triggers a full
            // refresh.
            RefreshIfSameTribe(tribe);
        }

        public void InvokeEventProvideTribeModel()
        {
            // This does nothing when the event is unset, and passes whatever Model currently
            // holds.
            EventProvideTribeModel?.Invoke(Model);
        }
    }
}
