/*
 * Pairs one resource with a camp's heap manager, supply manager and stock module. It looks up that
 * resource's supply and heap on every access instead of storing them, so the values follow later
 * changes in the managers.
 */
using PC.Citizens;
using UnityEngine;
using UnityEngine.Serialization;
using VM.MVVM;
using I2.Loc;

namespace PC.ViewModels
{
    public class PCScavengerCampStockElement
    {
        public PCResource Resource { get; }
        public PCResourceHeapManager HeapManager { get; }
        public PCResourceSupplyManager SupplyManager { get; }
        public PCBuildingFunctionModuleStock Stock { get; }

        public PCScavengerCampStockElement(PCResource resource, PCResourceHeapManager heapManager, PCResourceSupplyManager supplyManager, PCBuildingFunctionModuleStock stock)
        {
            Resource = resource;
            HeapManager = heapManager;
            SupplyManager = supplyManager;
            Stock = stock;
        }

        /// <summary>
        /// Returns null when the supply manager reports no supply for the resource, so callers must
        /// handle a missing supply.
        /// </summary>
        public PCResourceSupply Supply
        {
            get
            {
                if (!SupplyManager.TryGetSupplyByResource(Resource, out var supply))
                {
                    return null;
                }
                else
                {
                    return supply;
                }
            }
        }
        
        public PCResourceHeap Heap
        {
            get
            {
                return HeapManager.GetHeapByResource(Resource);
            }
        }

        /// <summary>
        /// Both flags use the types' conversion to bool, so they are false whenever the lookup
        /// found nothing.
        /// </summary>
        public bool HasSupply => Supply;
        public bool HasHeap => Heap;
    }
}
