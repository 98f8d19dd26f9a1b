/*
 * Exposes one stock element to the view through bindings for its icon, name, tooltip, amounts and
 * whether the stock can be raised or lowered. The amounts are read from the element's supply and
 * heap, which are fetched fresh from the managers on each read and count as 0 when missing.
 * IncreaseStock and DecreaseStock change the stock module by five units and then raise the
 * view-changed event, so every bound value is read again.
 */
using System.Collections.Generic;
using System.Linq;
using PC.Citizens;
using PC.Extensions;
using UnityEngine;
using UnityEngine.Serialization;
using Zenject;
using VM.MVVM;
using I2.Loc;

namespace PC.ViewModels
{
    public class PCScavengerCampStockElementViewModel : MVVMGenericDefaultViewModel<PCScavengerCampStockElement>
    {
        [Inject]
        private PCResourceManager ResourceManager;

        /// <summary>
        /// Rebuilt on every read by filtering all resource assets for those marked basic;
        /// ForceShowStock is true only for resources whose asset is in this list.
        /// </summary>
        private List<PCResourceAsset> BasicResourceAssets => ResourceManager.GetAllResourceAssets().Where(asset => asset.Data.IsBasic).ToList();

        #region MVVM stuff

        [MVVMBiding]
        public PCResource Resource => Model.Resource;

        [MVVMBiding] public KeyValuePair<PCResource, int> ResourceWithValue =>
            new KeyValuePair<PCResource, int>(Model.Resource, StockAmount);

        [MVVMBiding]
        public PCResourceSupplyManager SupplyManager => Model.SupplyManager;

        [MVVMBiding]
        public PCResourceHeapManager HeapManager => Model.HeapManager;
        
        [MVVMBiding]
        public Sprite ResourceIcon => Resource.Icon;

        [MVVMBiding]
        public string ResourceTooltipText => Resource.Asset.Data.TooltipKey.GetTranslationFromId();
        
        [MVVMBiding]
        public PCResourceSupply Supply => Model.Supply;
        
        [MVVMBiding]
        public PCResourceHeap Heap => Model.Heap;

        [MVVMBiding]
        public bool HasSupply => Model.HasSupply;

        [MVVMBiding]
        public bool HasHeap => Model.HasHeap;

        [MVVMBiding]
        public bool ForceShowStock => BasicResourceAssets.Contains(Resource.Asset);
        
        [MVVMBiding]
        public int StockAmount
        {
            get
            {
                if (!Supply)
                    return 0;

                return Supply.SupplyAmount;
            }
        }

        [MVVMBiding]
        public int IncomingAmount
        {
            get
            {
                if (!Supply)
                    return 0;

                // Unfilled capacity of the supply: with capacity 20 and amount 15 this gives 5.
                return (Supply.SupplyCapacity - Supply.SupplyAmount);
            }
        }

        [MVVMBiding]
        public int OutgoingAmount
        {
            get
            {
                if (!Heap)
                    return 0;

                return Heap.HeapAmount;
            }
        }

        [MVVMBiding]
        public bool CanIncreaseStock
        {
            get
            {
                // Raising is refused while anything sits in the heap. The module check asks about
                // a single unit, and its out values are discarded.
                return OutgoingAmount <= 0 && Model.Stock.CanIncreaseResource(Resource, 1, out var stockModules, out _, true);
            }
        }

        [MVVMBiding]
        public bool CanDecreaseStock
        {
            get
            {
                // Lowering is refused while the supply still has unfilled capacity, that is while
                // IncomingAmount is above 0.
                return IncomingAmount <= 0 && Model.Stock.CanDecreaseResource(Resource);
            }
        }

        public void IncreaseStock()
        {
            // Asks the module for five more units. The notification that follows makes the amounts
            // and both Can flags be evaluated again.
            Model.Stock.RequestIncreaseResource(Resource, 5, false);

            InvokeEventModelViewChanged();
        }
        
        public void DecreaseStock()
        {
            // Removes five units directly rather than through a request, then notifies the view
            // the same way IncreaseStock does.
            Model.Stock.DecreaseResource(Resource, 5, false);

            InvokeEventModelViewChanged();
        }

        [MVVMBiding]
        public string AmountString
        {
            get
            {
                return StockAmount.ToString();
            }
        }

        [MVVMBiding]
        public string ResourceName => Model.Resource.GetName;
        #endregion
    }
}
