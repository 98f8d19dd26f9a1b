/*
 * Drives the scavenger camp panel. Set binds the view model to a camp, subscribes Refresh to the
 * events of the camp stock module's supply and heap managers, and rebuilds the stock element list.
 * Each of those events rebuilds the list and raises the view-changed event, so totals, ration
 * lists and traveller counts are read again. Most bound values are computed on each read from the
 * camp and that list. Return, AddRation and CreateDerelictAndThrowResources forward requests to
 * the camp or its stock module.
 */
using System.Collections.Generic;
using System.Linq;
using PC.Citizens;
using PC.Extensions;
using UnityEngine;
using UnityEngine.Serialization;
using VM.MVVM;
using Zenject;
using I2.Loc;

namespace PC.ViewModels
{
    public class PCScavengerCampViewModel : MVVMGenericDefaultViewModel<PCBuildingFunctionScavengerCamp>
    {
        [Inject]
        private PCResourceManager ResourceManager;

        /// <summary>
        /// Bind runs before Model is assigned because BindToManagers compares against the previous
        /// Model. Assigning first would make it return early and leave the new camp unsubscribed.
        /// Passing the current camp again skips both unbinding and binding and only refreshes.
        /// </summary>
        public override void Set(PCBuildingFunctionScavengerCamp model)
        {
            // Passing null makes UnbindFromManagers detach from the current Model, which still
            // holds the previous camp here.
            if (model != Model) UnbindFromManagers(null);
            BindToManagers(model);

            Model = model;
            RefreshStocks();

            InvokeEventModelViewChanged();
        }

        void BindToManagers(PCBuildingFunctionScavengerCamp model)
        {
            // Skips the same camp, so its handlers are not added twice, and skips null.
            if (model == Model || model == null)
                return;
            
            model.StockModule.SupplyManager.EventSupplyResourceChanged += Refresh;
            model.StockModule.SupplyManager.EventNonSerializedSuppliesListChanged += Refresh;
            model.StockModule.SupplyManager.EventSupplyResourcesChanged += Refresh;
            model.StockModule.SupplyManager.EventSupplyResourcesAdded += Refresh;
            model.StockModule.SupplyManager.EventSupplyResourcesUsed += Refresh;
            model.StockModule.HeapManager.EventNonSerializedHeapResourceChanged += Refresh;
        }

        void UnbindFromManagers(PCBuildingFunctionScavengerCamp model)
        {
            // Nothing is removed when no camp is bound, or when the given camp is the bound one.
            if (model == Model || Model == null)
                return;
            
            if (model == null)
            {
                Model.StockModule.SupplyManager.EventSupplyResourceChanged -= Refresh;
                Model.StockModule.SupplyManager.EventNonSerializedSuppliesListChanged -= Refresh;
                Model.StockModule.SupplyManager.EventSupplyResourcesChanged -= Refresh;
                Model.StockModule.SupplyManager.EventSupplyResourcesAdded -= Refresh;
                Model.StockModule.SupplyManager.EventSupplyResourcesUsed -= Refresh;
                Model.StockModule.HeapManager.EventNonSerializedHeapResourceChanged -= Refresh;
            }
            else
            {
                model.StockModule.SupplyManager.EventSupplyResourceChanged -= Refresh;
                model.StockModule.SupplyManager.EventNonSerializedSuppliesListChanged -= Refresh;
                model.StockModule.SupplyManager.EventSupplyResourcesChanged -= Refresh;
                model.StockModule.SupplyManager.EventSupplyResourcesAdded -= Refresh;
                model.StockModule.SupplyManager.EventSupplyResourcesUsed -= Refresh;
                model.StockModule.HeapManager.EventNonSerializedHeapResourceChanged -= Refresh;
            }
        }

        /// <summary>
        /// Both overloads only adapt the event signatures; the supply manager or resource argument
        /// is ignored and a full refresh runs.
        /// </summary>
        void Refresh(PCResourceSupplyManager a)
        {
            Refresh();
        }

        void Refresh(PCResource a)
        {
            Refresh();
        }
        
        void Refresh()
        {
            RefreshStocks();
            
            InvokeEventModelViewChanged();
        }

        public void Return()
        {
            Model.RequestReturnToExpeditionSource();
        }

        public void AddRation()
        {
            Stock.RequestDayRations(1);
        }

        [MVVMBiding]
        public PCBuildingFunctionModuleStock Stock => Model?.StockModule;

        [MVVMBiding]
        public List<PCScavengerCampStockElement> StockElements => Stocks;
        
        #region Expedition tabs
        [MVVMBiding]
        public List<PCCitizenTribe> Expeditors
        {
            get
            {
                // Without a primary workforce an empty list is returned rather than null, so the
                // count string shows 0.
                if (PrimaryWorkforce == null)
                {
                    return new List<PCCitizenTribe>();
                }
                
                // One entry per working citizen, so a tribe appears once for each of its working
                // members. TotalExpeditorCountString therefore counts citizens, not distinct
                // tribes.
                return PrimaryWorkforce?.WorkingCitizens.
                    Select(citizen => citizen.Tribe).ToList();
            }
        }
        
        [MVVMBiding]
        public List<PCCitizenSimpleModel> ExpeditorsCitizens
        {
            get
            {
                var citizens = new List<PCCitizenSimpleModel>();

                if (PrimaryWorkforce == null)
                {
                    return citizens;
                }

                // The visual index is the citizen's position in the working list, starting at 0.
                int i = 0;
                foreach (var workingCitizen in PrimaryWorkforce.WorkingCitizens)
                {
                    citizens.Add(new PCCitizenSimpleModel{ CitizenModel = workingCitizen, CitizenVisualIndex = i});
                    i++;
                }

                return citizens;
            }
        }
        
        [MVVMBiding]
        public List<(PCCitizenTribe, List<PCCitizen>)> Travellers
        {
            get
            {

                var tribes = new List<(PCCitizenTribe, List<PCCitizen>)>();
                
                // One tuple per tribe key of the travelers holder, paired with that tribe's
                // citizen list.
                foreach (var travellersByTribe in Model.TravelersHolderModule.Travelers)
                {
                    tribes.Add((travellersByTribe.Key, travellersByTribe.Value));
                }

                return tribes;
            }
        }

        [MVVMBiding]
        public string TotalExpeditorCountString => Expeditors.Count.ToString();

        [MVVMBiding]
        public string TotalTravellerCountString
        {
            get
            {
                if (Model == null)
                    return "0/0";

                // Formats as count over limit, for example 3 travellers with a limit of 5 give
                // "3/5". It falls back to "0/0" when there is no camp or no travelers module.
                return Model.TravelersHolderModule != null ? $"{Model.TravelersHolderModule.TravelersCount}/{Model.MaxScavengeTravellersLimit}" : "0/0";
            }
        }

        [MVVMBiding]
        public string TotalResourcesString
        {
            get
            {
                int totalCount = 0;
                // Adds the supply amounts of elements whose resource is not in the human category.
                // Supply is looked up again for each element. Wood 30 and stone 20 with a limit of
                // 100 give "50/100"; elements without a supply add 0.
                StockElements.ForEach(stock =>
                {
                    totalCount += stock.Supply && !(stock.Supply.Resource.IsHumanCategory())
                        ? stock.Supply.SupplyAmount
                        : 0;
                });
                return $"{totalCount}/{Model.MaxScavengeCampResourcesValue}";
            }
        }

        [MVVMBiding]
        public string MaxScavengeCampResourcesString => "/" + Model.MaxScavengeCampResourcesValue; 
        
        [MVVMBiding]
        public string CarriedResourcesString
        {
            get
            {
                int totalCount = 0;
                // Same sum as TotalResourcesString, shown without the limit.
                StockElements.ForEach(stock =>
                {
                    totalCount += stock.Supply && !(stock.Supply.Resource.IsHumanCategory())
                        ? stock.Supply.SupplyAmount
                        : 0;
                });
                return totalCount.ToString();
            }
        }

        [MVVMBiding]
        public bool IsCarryingAnyResource
        {
            get
            {
                // True when at least one non-human resource element has a supply amount above 0.
                return StockElements.Any(stock =>
                    stock.Supply && !(stock.Supply.Resource.IsHumanCategory()) && stock.Supply.SupplyAmount > 0);
            }
        }

        /// <summary>
        /// Ration stocks are elements whose resource is a key in the resource manager's day ration
        /// map; NonRationStocks takes the rest, leaving out human-category resources.
        /// </summary>
        [MVVMBiding]
        public List<PCScavengerCampStockElement> RationStocks => StockElements.Where(stockElement =>
            ResourceManager.GetState().DayRation.ValueByResource.Keys.Contains(stockElement.Resource)).ToList();
        [MVVMBiding]
        public List<PCScavengerCampStockElement> NonRationStocks => StockElements.Where(stockElement =>!stockElement.Resource.IsHumanCategory() && !ResourceManager.GetState().DayRation.ValueByResource.Keys.Contains(stockElement.Resource)).ToList();
        
        /// <summary>
        /// Asks the stock module whether there is room for one more day of rations, the same
        /// quantity AddRation requests.
        /// </summary>
        [MVVMBiding] public bool CanAddRations => Model.StockModule.HasSpaceForDayRations(1);
        
        [MVVMBiding] public bool CanChangeDayRation => Model.StockModule.HasAnyRationsSource;

        /// <summary>
        /// Needs a bound camp with a related expedition slot that allows returning.
        /// </summary>
        [MVVMBiding] public bool CanReturn => Model && (Model.RelatedExpeditionSlot != null && Model.RelatedExpeditionSlot.CanReturn);

        [MVVMBiding] public bool HasTravellers => Travellers != null && Travellers.Any();
        
        [MVVMBiding] public bool HasOtherResources => NonRationStocks.Any();
        #endregion
        
        /// <summary>
        /// Day rations are divided by the number of accommodated citizens, with the divisor raised
        /// to 1 for an empty camp. For example, 12 rations for 4 citizens gives 3 before the
        /// localized days word.
        /// </summary>
        [MVVMBiding]
        public string FoodRationsString => $"{Stock.DayRations / Mathf.Max(Model.CitizensHolderModule.AccommodatedCitizens.Count(), 1)} {LocalizationStaticKeys.TIMEMANAGEMENT_DayPlural.GetTranslationFromId()}";
        

        private List<PCResource> CachedEmptySuppliesAdded = new List<PCResource>();
        /// <summary>
        /// Rebuilt by RefreshStocks, which replaces the reference when sorting, so StockElements
        /// hands out a new list after each refresh.
        /// </summary>
        List<PCScavengerCampStockElement> Stocks = new List<PCScavengerCampStockElement>();

        /// <summary>
        /// Always the first workforce of the camp.
        /// </summary>
        public PCCitizenWorkforce PrimaryWorkforce => Model.Workforces[0];

        /// <summary>
        /// Returns null when there is no stock module or a supply for the resource already exists.
        /// Otherwise it adds a supply for the resource and returns it, so a caller can tell whether
        /// one was created.
        /// </summary>
        private PCResource AddEmptySupply(string resourceId)
        {
            if (Stock == null)
                return null;

            var resource = ResourceManager.GetResource(resourceId);

            bool any = Stock.SupplyManager.Supplies.Any(supply => supply.Resource == ResourceManager.GetResource(resourceId));

            if (any)
                return null;
            
            Stock.SupplyManager.AddSupply(resource, 1000, true, false);
            
            return resource;
        }

        private void RefreshStocks()
        {
            // Cleared before the model check, so an unbound view model ends up with an empty list.
            Stocks.Clear();
            if (Model == null)
                return;

            foreach (var supply in Model.StockModule.SupplyManager.Supplies)
            {
                // A resource is added only once, even if several supplies hold it. The heap pass
                // below uses the same check, so a resource with both a supply and a heap yields a
                // single element.
                if (Stocks.All(resourceStock => resourceStock.Resource != supply.Resource))
                {
                    // Human-type resources never get an element, on both the supply and heap
                    // passes.
                    if (supply.Resource.IsHumanTypeResource())
                    {
                        continue;
                    }
                    Stocks.Add(new PCScavengerCampStockElement(supply.Resource, Model.StockModule.HeapManager, Model.StockModule.SupplyManager, Stock));
                }
            }

            foreach (var heap in Model.StockModule.HeapManager.Heaps)
            {
                if (Stocks.All(resourceStock => resourceStock.Resource != heap.Resource))
                {
                    if (heap.Resource.IsHumanTypeResource())
                    {
                        continue;
                    }
                    Stocks.Add(new PCScavengerCampStockElement(heap.Resource,Model.StockModule.HeapManager, Model.StockModule.SupplyManager, Stock));
                }
            }
            
            var basicResourceAssets = ResourceManager.GetAllResourceAssets().Where(resourceAsset => resourceAsset.Data.IsBasic).ToList();
            
                        
            // Iterates over a copy so removing from Stocks does not break the enumeration.
            // Non-basic elements whose supply and heap lookups both fail are dropped; basic ones
            // are kept even when empty.
            foreach (var stock in Stocks.ToList())
            {
                if(!basicResourceAssets.Contains(stock.Resource.Asset) && !stock.HasSupply && !stock.HasHeap)
                {
                    Stocks.Remove(stock);
                }
            }
            
            // Booleans sort true above false, so basic resources come first, each group ordered by
            // asset data ID. For example, basic food followed by non-basic cloth and iron, ordered
            // by their IDs.
            Stocks = Stocks.OrderByDescending(s => basicResourceAssets.Contains(s.Resource.Asset))
                .ThenBy(s => s.Resource.Asset.Data.ID).ToList();
        }


        /// <summary>
        /// Does nothing when no camp or stock module is bound; otherwise the whole resource set
        /// goes to the stock module.
        /// </summary>
        public void CreateDerelictAndThrowResources(PCResourceSet resourcesToThrow)
        {
            if (Model == null || Model.StockModule == null)
                return;
            
            Model.StockModule.CreateResourceDerelict(resourcesToThrow);
        }
        
        /// <summary>
        /// Clearing Model after unsubscribing lets a later Set with the same camp bind again,
        /// because the equality checks no longer match.
        /// </summary>
        private void OnDisable()
        {
            UnbindFromManagers(null);
            Model = null;
        }
    }
}
