/*
 * Presents one resource supply to bindings. It shows amount and capacity text, status colors,
 * warnings, and the progress of logistic requests that are delivering to it. Set drops the
 * previous supply's handlers and rejects a supply with no resource. It then subscribes to four
 * supply events and, as an int-changed listener, to the resource's change event. Every one of
 * these routes to the parameterless Refresh, which notifies bindings only while a model with a
 * resource is present. The colors and warnings compare the gap between capacity and current amount
 * against the stock reported by the resource manager.
 */
using System.Collections.Generic;
using System.Linq;
using PC.Extensions;
using PC.Logistics;
using UnityEngine;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
    public class PCSupplyViewModel : MVVMGenericDefaultViewModel<PCResourceSupply>, IIntChangedListener
    {
        #region InspectorFields

        /// <summary>
        /// Inspector-editable background colors; the initializers give the values used when nothing
        /// is serialized.
        /// </summary>
        [SerializeField] private Color DefaultBackgroundResourceColor = new Color32(48, 48, 48, 255);
        [SerializeField] private Color RenewableBackgroundResourceColor = new Color32(42, 85, 116, 255);
        [SerializeField] public Color NoResourcesBackgroundColor = new Color32(235, 64, 52, 255);
        #endregion

        [Inject] private PCResourceManager ResourceManager;
        [Inject] private PCUICommonVisualDefinition VisualDefinition;
        [Inject] private PCDefaults Defaults;
        #region MVVM
        #region BindingSetter

        public override void Set(PCResourceSupply model)
        {
            // Handlers are removed from the old Model before anything else, so switching supplies
            // never leaves the previous one calling Refresh.
            UnbindFromSupply();

            if (model == null)
            {
                return;
            }

            // A supply without a resource is cleared rather than bound, because binding subscribes
            // to the resource's change event.
            if (model.Resource == null)
            {
                Model = null;
                return;
            }

            BindToSupply(model);
            base.Set(model);

            InvokeEventModelViewChanged();
        }

        private void BindToSupply(PCResourceSupply model)
        {
            if (model == null)
            {
                return;
            }

            model.Resource.ResourceChangedEvent.AddListener(this);
            model.EventNonSerializedRequestAdded += Refresh;
            model.EventNonSerializedRequestStateChanged += Refresh;
            model.EventNonSerializedAnyRequestProgress += Refresh;
            model.EventNonSerializedValueChanged += Refresh;
        }

        private void Refresh()
        {
            if (Model && Model.Resource)
            {
                InvokeEventModelViewChanged();
            }
        }

        // ReSharper disable once UnusedParameter.Local
        private void Refresh(ELogisticRequestState state)
        {
            Refresh();
        }
        // ReSharper disable once UnusedParameter.Local
        private void Refresh(PCLogisticRequest request)
        {
            Refresh();
        }

        private void UnbindFromSupply()
        {
            if (Model == null)
            {
                return;
            }

            Model.EventNonSerializedRequestAdded -= Refresh;
            Model.EventNonSerializedRequestStateChanged -= Refresh;
            Model.EventNonSerializedAnyRequestProgress -= Refresh;
            Model.EventNonSerializedValueChanged -= Refresh;


            if (Model.Resource != null)
            {
                Model.Resource.ResourceChangedEvent.RemoveListener(this);
            }
        }

        /// <summary>
        /// Called through the resource's change event registered in BindToSupply; the new value
        /// itself is not used.
        /// </summary>
        public void OnValueChanged(int value)
        {
            Refresh();
        }
        #endregion
        #region MvvmBinding
        // ReSharper disable once UnusedMember.Global
        [MVVMBiding]
        public Sprite Icon => Model != null ? Model.Resource.Icon : null;

        public int SupplyAmount => Model != null ? Model.SupplyAmount : 0;

        [MVVMBiding]
        public string SupplyAmountString => SupplyAmount.ToShortenedString();

        public int SupplyCap => Model != null ? Model.SupplyCapacity : 0;

        [MVVMBiding]
        public string SupplyCapString => "/" + SupplyCap;


        /// <summary>
        /// Without a positive cap only the amount is shown, for example "5". With cap 10 it reads
        /// "5/10", both parts shortened.
        /// </summary>
        [MVVMBiding]
        public string SupplyValueString => SupplyCap > 0 ? SupplyAmount.ToShortenedString() + "/" + SupplyCap.ToShortenedString() : SupplyAmount.ToShortenedString();

        [MVVMBiding]
        public string SupplyValueAmountString => SupplyAmount.ToString();

        [MVVMBiding]
        public string SupplyValueCapString => "/" + SupplyCap;

        [MVVMBiding]
        public bool HasCap => SupplyCap > 0;

        [MVVMBiding]
        public Color RenewableResourceColor
        {
            get
            {
                // An empty supply takes the no-resources color before renewability is checked.
                if (SupplyAmount == 0)
                {
                    return NoResourcesBackgroundColor;
                }

                return Model.Resource.Data.Data.ProductionRangeRenewable && SupplyAmount != 0 ? RenewableBackgroundResourceColor : DefaultBackgroundResourceColor;
            }
        }

        [MVVMBiding]
        public Color ResourceColor
        {
            get
            {
                if (Model == null)
                {
                    return Color.white;
                }

                // White when stock can fill the gap: cap 10, amount 4, stock 6 gives 6 >= 6,
                // white; stock 5 gives the negative color.
                return ResourceManager.GetResourceAmount(Model.Resource.Data.Data.ID) >= SupplyCap - SupplyAmount ? Color.white : VisualDefinition.NegativeColor;
            }
        }

        private bool CanProvideThisResource
        {
            get
            {
                if (Model == null)
                {
                    return true;
                }

                // Amounts already travelling in in-progress requests shrink the gap that stock
                // must cover. For example, cap 10, amount 4, 3 in progress and stock 2 give 2 >=
                // 3, which is false.
                var requestsInProgress = Model.Requests.Where(request => request.State == ELogisticRequestState.InProgress).ToList();

                int inProgressAmount = 0;
                if (!requestsInProgress.IsNullOrEmpty())
                {
                    inProgressAmount = requestsInProgress.Sum(r => r.ExecutingAmount);
                }

                if (ResourceManager.GetResourceAmount(Model.Resource.Data.Data.ID) >= SupplyCap - SupplyAmount - inProgressAmount)
                {
                    return true;
                }

                return false;
            }
        }

        [MVVMBiding]
        public Color ResourceBackgroundColor => CanProvideThisResource ? Color.clear : new Color(0.9254902f, 0.09803922f, 0.043137256f);

        [MVVMBiding]
        public Color NoResourceToBuildColor => !CanProvideThisResource ? NoResourcesBackgroundColor : DefaultBackgroundResourceColor;

        [MVVMBiding]
        public string ResourceName => Model != null ? Model.Resource.GetName : "";

        [MVVMBiding]
        public string ResourceTooltipText => Model?.Resource.Data.Data.TooltipKey.GetTranslationFromId() ?? "";

        [MVVMBiding]
        public string CannotProvideThisResourceWarning
        {
            get
            {
                if (CanProvideThisResource)
                {
                    return "";
                }

                return LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_SupplyWarningNoResourceInStock.GetTranslationFromId(
                    new Dictionary<string, string> { ["ResourceName"] = ResourceName });
            }
        }

        [MVVMBiding]
        public KeyValuePair<PCResource, int> Resource => new KeyValuePair<PCResource, int>(Model.Resource, Model.SupplyAmount);

        [MVVMBiding]
        public float SupplyFillingProgress
        {
            get
            {
                float requestsProgressSum = 0.0f;

                foreach (PCLogisticRequestResource request in Model.Requests)
                {
                    if (request.State == ELogisticRequestState.InProgress)
                    {
                        // Each in-progress request adds its executing amount weighted by the
                        // fraction of its route travelled. For example, 2 units halfway add 1, so
                        // amount 4 with cap 10 gives (4 + 1) / 10 = 0.5.
                        var progress = (float) request.GetRequestTraveledLogisticDistance() / request.GetRequestLogisticDistance();
                        requestsProgressSum += progress * request.ExecutingAmount;
                    }
                }

                return (SupplyAmount + requestsProgressSum) / SupplyCap;
            }
        }

        [MVVMBiding]
        public float CurrentRequestProgress
        {
            get
            {
                // Takes the first request whatever its state; with no requests the progress is 0.
                var request = Model.Requests.FirstOrDefault();

                if (request == null)
                {
                    return 0.0f;
                }

                return (float) request.GetRequestTraveledLogisticDistance() / request.GetRequestLogisticDistance();
            }
        }

        [MVVMBiding]
        public bool AnySupplyRequestInProgress => Model.Requests.Any(request => request.State == ELogisticRequestState.InProgress);

        [MVVMBiding]
        public bool SupplyMissing
        {
            get
            {
                int supplyAmount = SupplyAmount;

                // Projected amount counts in-progress deliveries. For example, cap 10, amount 4
                // and 2 in progress leave a gap of 4. Stock 3 then reports missing, while stock 5
                // does not.
                if (AnySupplyRequestInProgress)
                {
                    foreach (PCLogisticRequestResource request in Model.Requests)
                    {
                        if (request.State == ELogisticRequestState.InProgress)
                        {
                            supplyAmount += request.ExecutingAmount;
                        }
                    }
                }

                // A supply already at or above cap, counting deliveries, is never missing.
                if (SupplyCap <= supplyAmount)
                {
                    return false;
                }

                return SupplyCap - supplyAmount >= ResourceManager.GetResourceAmount(Resource.Key.GetId());
            }
        }

        private PCBuildingFunctionModuleProductionSubmodule _ProductionSubmodule;

        [MVVMBiding]
        public PCBuildingFunctionModuleProductionSubmodule ProductionSubmodule
        {
            get => _ProductionSubmodule;
            // Setting the submodule refreshes bindings so MaterialRequiredAmount is re-read.
            set
            {
                _ProductionSubmodule = value;
                Refresh();
            }
        }

        [MVVMBiding]
        public float MaterialRequiredAmount
        {
            get
            {
                if (ProductionSubmodule == null || Model.Resource == null)
                {
                    return 1.0f;
                }

                // A zero or absent material value falls back to 1, the same value used when no
                // submodule or resource is set.
                int materialAmount = ProductionSubmodule.GetMaterials.TryGetResourceValue(Model.Resource);

                return materialAmount == 0 ? 1.0f : materialAmount;
            }
        }

        /// <summary>
        /// Shown as a consumption, for example "-3".
        /// </summary>
        [MVVMBiding]
        public string MaterialRequiredAmountString => $"-{MaterialRequiredAmount.ToShortenedString()}";

        #endregion
        #endregion

        private void OnDisable()
        {
            UnbindFromSupply();
            Model = null;
        }
    }
}
