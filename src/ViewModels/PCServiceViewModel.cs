/*
 * Shows how the usage slots of a service structure are filled: a count of active users, the slot
 * capacity, one entry per slot marked occupied or empty, and a header key. Set subscribes to the
 * model's user events before passing the model on to the base class. Every event handler only
 * raises the view-changed event, so bound views read the properties again. OnDisable unsubscribes
 * and clears Model, so a later Set with the same model binds again.
 */
using System.Collections.Generic;
using PC.Citizens;
using UnityEngine;
using VM.MVVM;

namespace PC.ViewModels
{
    public class PCServiceViewModel : MVVMGenericDefaultViewModel<PCStructureContentUsageSlots>
    {
        /// <summary>
        /// Binding runs before base.Set, so TryBindToService compares against, and unbinds from,
        /// the Model held before this call.
        /// </summary>
        public override void Set(PCStructureContentUsageSlots model)
        {
            TryBindToService(model);
            base.Set(model);
        }

        /// <summary>
        /// The overloads differ only in their parameters, so one name fits each event's delegate
        /// signature; the arguments are ignored.
        /// </summary>
        private void Refresh(PCStructureContentUsageSlots _1, PCCitizen _2)
        {
            InvokeEventModelViewChanged();
        }

        public void OnLawEstablished()
        {
            InvokeEventModelViewChanged();
        }

        private void Refresh(PCStructureContentUsageSlots a)
        {
            InvokeEventModelViewChanged();
        }

        private void TryBindToService(PCStructureContentUsageSlots model)
        {
            if (model == null)
            {
                return;
            }

            // The same model is already bound, and returning here keeps its handlers from being
            // subscribed a second time.
            if (Model == model)
            {
                return;
            }

            // Detaching from the old model first stops it from refreshing this view.
            TryUnbindFromService();

            model.EventUserAddedAsActive += Refresh;
            model.EventUserRemoved += Refresh;
            model.EventNonSerializedAllUsersRemoved += Refresh;
            model.EventNonSerializedUserReassignedAsActive += Refresh;
        }

        private void TryUnbindFromService()
        {
            if (Model == null)
            {
                return;
            }

            Model.EventUserAddedAsActive -= Refresh;
            Model.EventUserRemoved -= Refresh;
            Model.EventNonSerializedAllUsersRemoved -= Refresh;
            Model.EventNonSerializedUserReassignedAsActive -= Refresh;
        }


        #region Binded Properties

        [MVVMBiding]
        public string SlotsString
        {
            get
            {
                return $"{Model.ActiveUsers.Count}";
            }
        }

        [MVVMBiding]
        public string SlotsAvailableString
        {
            get
            {
                return $"/{Model.SlotsCount}";
            }
        }

        [MVVMBiding]
        public List<KeyValuePair<PCCitizen, bool>> Slots
        {
            get
            {
                // Occupied slots come first as (user, true), then (null, false) entries fill up to
                // SlotsCount. For example, 2 active users and a SlotsCount of 5 give 2 occupied
                // and 3 empty entries. If the active users exceed SlotsCount, no empty entries are
                // added.
                var slotRepresentations = new List<KeyValuePair<PCCitizen, bool>>();
                var addedCount = 0;

                foreach (var user in Model.ActiveUsers)
                {
                    slotRepresentations.Add(new KeyValuePair<PCCitizen, bool>(user, true));

                    addedCount++;
                }

                for (; addedCount < Model.SlotsCount; addedCount++)
                {
                    slotRepresentations.Add(new KeyValuePair<PCCitizen, bool>(null, false));
                }

                return slotRepresentations;
            }
        }
        
        [MVVMBiding]
        public string HeaderKey
        {
            get
            {
                // The building asset's custom guest name key is used only when a building instance
                // is set and the key is non-empty; otherwise the general leisure guest key is
                // used.
                if (BuildingInstance != null && !BuildingInstance.Building.Asset.Data.CustomGuestsNameKey.IsNullOrEmpty())
                {
                    return BuildingInstance.Building.Asset.Data.CustomGuestsNameKey;
                }
                
                return LocalizationStaticKeys.BUILDINGPANEL_Leisure_General_Guest_Name;
            }
        }

        [MVVMBiding]
        public PCBuildingInstance BuildingInstance
        {
            get;
            set;
        }

        #endregion


        #region Unity Methods

        private void OnDisable()
        {
            // Clearing Model after unbinding lets a later Set with the same model pass the
            // equality check and subscribe again.
            TryUnbindFromService();

            Model = null;
        }

        #endregion
    }
}
