/*
 * Two parallel view models for a building's local stock. Each is keyed by the stock module and
 * paired with either a resource heap or a resource supply. Both expose the resource and its
 * amount, whether the module allows one more or one less unit, and a quantity label that shows
 * transfers in progress. Increase and decrease forward to the module using the transfer step from
 * the defaults. Every value is read live from Model on each binding read.
 */
using System.Collections.Generic;
using PC.Helpers;
using UnityEngine;
using VM.MVVM;

namespace PC.ViewModels
{
    public class PCStockHeapViewModel : MVVMGenericDefaultViewModel<KeyValuePair<PCBuildingFunctionModuleStock, PCResourceHeap>>
    {
        [Zenject.Inject]
        private PCDefaults Defaults;

        [MVVMBidingAttribute]
        public PCResourceHeap Heap
        {
            get
            {
                return Model.Value;
            }
        }

        private PCResource GetResource => Heap.Resource;

        [MVVMBidingAttribute]
        public KeyValuePair<PCResource, int> Resource
        {
            get
            {
                return new KeyValuePair<PCResource, int>(GetResource, Heap.HeapAmount);
            }
        }

        [MVVMBidingAttribute]
        public bool CanIncreaseResource
        {
            get
            {
                // The check uses a quantity of 1 and discards both out values. The button is
                // therefore enabled when at least one unit can be requested, even if the
                // configured transfer step is larger.
                if (Model.Key.CanIncreaseResource(GetResource, 1, out List<IPCBuildingFunctionModuleStockProvider> _, out _))
                {
                    return true;
                }
                return false;
            }
        }

        [MVVMBidingAttribute]
        public bool CanDecreaseResource
        {
            get
            {
                if (Model.Key.CanDecreaseResource(GetResource))
                {
                    return true;
                }
                return false;
            }
        }

        [MVVMBidingAttribute]
        public string QuantityString
        {
            get
            {
                // With 10 in the heap and 4 requested, the label reads "10 - 4".
                if (Heap.IsAnyRequestInProgress())
                {
                    return string.Format("{0} - {1}", Heap.HeapAmount, Heap.RequestedResourceAmount());
                }
                else
                {
                    return Heap.HeapAmount.ToString();
                }
            }
        }

        public void IncreaseResource()
        {
            // Increasing goes through RequestIncreaseResource, while decreasing calls
            // DecreaseResource on the module; both use the same LocalStockTransferValue step.
            Model.Key.RequestIncreaseResource(GetResource, Defaults.Data.LocalStockTransferValue);
        }

        public void DecreaseResource()
        {
            Model.Key.DecreaseResource(GetResource, Defaults.Data.LocalStockTransferValue);
        }

    }

    public class PCStockSupplyViewModel : MVVMGenericDefaultViewModel<KeyValuePair<PCBuildingFunctionModuleStock, PCResourceSupply>>
    {
        [Zenject.Inject]
        private PCDefaults Defaults;

        [MVVMBidingAttribute]
        public PCResourceSupply Supply
        {
            get
            {
                return Model.Value;
            }
        }

        private PCResource GetResource => Supply.Resource;

        [MVVMBidingAttribute]
        public KeyValuePair<PCResource, int> Resource
        {
            get
            {
                return new KeyValuePair<PCResource, int>(GetResource, Supply.SupplyAmount);
            }
        }

        [MVVMBidingAttribute]
        public bool CanIncreaseResource
        {
            get
            {
                // As for the heap, only a single unit is probed here, not the transfer step.
                if (Model.Key.CanIncreaseResource(GetResource, 1, out List<IPCBuildingFunctionModuleStockProvider> _, out _))
                {
                    return true;
                }
                return false;
            }
        }

        [MVVMBidingAttribute]
        public bool CanDecreaseResource
        {
            get
            {
                if (Model.Key.CanDecreaseResource(GetResource))
                {
                    return true;
                }
                return false;
            }
        }

        [MVVMBidingAttribute]
        public string QuantityString
        {
            get
            {
                // Only an executing request is shown. With 6 supplied and 3 on the way, the label
                // reads "6 + 3".
                if (Supply.TryGetExecutingRequest(out Logistics.PCLogisticRequestResource request))
                {
                    return string.Format("{0} + {1}", Supply.SupplyAmount, request.ExecutingAmount);
                }
                else
                {
                    return Supply.SupplyAmount.ToString();
                }
            }
        }

        public void IncreaseResource()
        {
            // Same flow as the heap version: a request for the increase, a direct call for the
            // decrease.
            Model.Key.RequestIncreaseResource(GetResource, Defaults.Data.LocalStockTransferValue);
        }

        public void DecreaseResource()
        {
            Model.Key.DecreaseResource(GetResource, Defaults.Data.LocalStockTransferValue);
        }
    }
}
