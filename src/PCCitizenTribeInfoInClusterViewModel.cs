/*
 * Tracks one tribe's population in one district together with a pending transfer count, and shows
 * it through bindable strings. The model raises EventModelDataChanged when TransferCount or
 * CanCitizenBeAdded is set, and EventAvailabilityChanged when IsAvailableForTransfer is set. The
 * view model subscribes to both, refreshing on the first and showing or hiding its GameObject on
 * the second. Displayed counts add TransferCount either to the stored population or to idle counts
 * read live from the district's citizen manager.
 */
using PC.Citizens;
using PC.Citizens.Needs;
using PC.Citizens.Tribes;
using PC.Conditions;
using PC.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VM;
using VM.MVVM;
using Zenject;

namespace PC
{
    [JsonIgnoreSerialization]
    public class PCCitizenTribeInfoInClusterModel
    {
        /// <summary>
        /// Raised only by the TransferCount and CanCitizenBeAdded setters; assigning the population
        /// fields or the underscore backing fields directly sends no notification.
        /// </summary>
        public Action EventModelDataChanged;
        public Action EventAvailabilityChanged;

        public PCCitizenTribe Tribe;
        public PCCluster District;
        public int PopulationCount;
        public int PopulationCountAllowSick;
        public int _TransferCount = 0;

        /// <summary>
        /// Example: PopulationCount 10 and TransferCount -3 give 7; this sum is not clamped, unlike
        /// the idle strings in the view model.
        /// </summary>
        public int PopulationCountWithTransferIncluded => PopulationCount + TransferCount;
        public int PopulationCountAllowSickWithTransferIncluded => PopulationCountAllowSick + TransferCount;

        public int TransferCount
        {
            get
            {
                return _TransferCount;
            }

            set
            {
                _TransferCount = value;
                EventModelDataChanged?.Invoke();
            }
        }

        public bool _CanCitizenBeAdded = false;

        public bool CanCitizenBeAdded
        {
            get
            {
                return _CanCitizenBeAdded;
            }

            set
            {
                _CanCitizenBeAdded = value;
                EventModelDataChanged?.Invoke();
            }
        }

        /// <summary>
        /// Has its own event so the view model can toggle visibility without a data refresh.
        /// </summary>
        public bool IsAvailableForTransfer
        {
            get
            {
                return _IsAvailableForTransfer;
            }

            set
            {
                _IsAvailableForTransfer = value;
                EventAvailabilityChanged?.Invoke();
            }
        }

        public bool _IsAvailableForTransfer = true;
    }

    [MVVMBiding]
    public class PCCitizenTribeInfoInClusterViewModel : MVVMGenericDefaultViewModel<PCCitizenTribeInfoInClusterModel>
    {
        [MVVMBiding] public PCCitizenTribe Tribe => Model.Tribe;
        private PCCluster District => Model.District;

        [MVVMBiding]
        public string Population => Model.PopulationCountWithTransferIncluded.ToString();

        [MVVMBiding]
        public string PopulationCountAllowSick => Model.PopulationCountAllowSickWithTransferIncluded.ToString();

        [MVVMBiding]
        public string TribeName => ((PCCitizenTribe)Tribe).GetName();

        /// <summary>
        /// Example: 3 idle citizens and TransferCount -5 give Max(-2, 0) = 0, shown as "(0)".
        /// </summary>
        [MVVMBiding]
        public string IdleCitizenCountString => $"({Mathf.Max(IdleCitizenCount + Model.TransferCount, 0)})";

        [MVVMBiding]
        public string IdleCitizenCountAllowSickString => $"({Mathf.Max(IdleCitizenCountAllowSick + Model.TransferCount, 0)})";

        [MVVMBiding]
        public bool CanCitizenBeAdded => Model.CanCitizenBeAdded;

        [MVVMBiding]
        public string AddButtonTooltipDescription
        {
            get
            {
                Dictionary<string, string> context = new Dictionary<string, string>() { { "TribeName", TribeName } };

                // When adding is not allowed the tooltip is empty; otherwise the tribe name is
                // passed as the TribeName context value for the localized text.
                if (!CanCitizenBeAdded)
                    return "";

                return LocalizationExtensionMethods.GetTranslationFromId(LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_Transfer_AddPersonAvailableDescription, context);
            }
        }

        /// <summary>
        /// Read from the district's citizen manager on every access, with no caching in this class.
        /// </summary>
        int IdleCitizenCount => District.ClusterCitizenManager.GetIdleCitizenOfTribeCount(Tribe);

        int IdleCitizenCountAllowSick => District.ClusterCitizenManager.GetIdleCitizenOfTribeCount(Tribe, true);

        [MVVMBiding]
        public Sprite Logo => Tribe.EmblemIcon;

        /// <summary>
        /// Runs on binding and on each availability change; hiding the object fires OnDisable,
        /// which drops the data subscription.
        /// </summary>
        public void SetObjectEnabled()
        {
            gameObject.SetActive(Model.IsAvailableForTransfer);
        }

        public override void Set(PCCitizenTribeInfoInClusterModel model)
        {
            // Unsubscribes from the previous model first so it no longer drives this view after
            // the swap.
            if (Model != null)
            {
                Model.EventModelDataChanged -= InvokeEventModelViewChanged;
                Model.EventAvailabilityChanged -= SetObjectEnabled;
            }

            base.Set(model);

            BindToEventsAndCheckAvailability();
        }

        /// <summary>
        /// Only the data handler is dropped here; the availability handler stays, so a later
        /// IsAvailableForTransfer = true can reactivate the hidden object, which then rebinds in
        /// OnEnable.
        /// </summary>
        void OnDisable()
        {
            if (Model != null)
            {
                Model.EventModelDataChanged -= InvokeEventModelViewChanged;
            }
        }

        void OnDestroy()
        {
            if (Model != null)
            {
                Model.EventAvailabilityChanged -= SetObjectEnabled;
            }
        }

        void OnEnable()
        {
            BindToEventsAndCheckAvailability();
        }

        private void BindToEventsAndCheckAvailability()
        {
            // Removing before adding keeps a single subscription per handler even though both Set
            // and OnEnable call this.
            if (Model != null)
            {
                Model.EventModelDataChanged -= InvokeEventModelViewChanged;
                Model.EventModelDataChanged += InvokeEventModelViewChanged;

                Model.EventAvailabilityChanged -= SetObjectEnabled;
                Model.EventAvailabilityChanged += SetObjectEnabled;

                SetObjectEnabled();
            }
        }
    }
}
