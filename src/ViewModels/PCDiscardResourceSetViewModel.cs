/*
 * Keeps a per-resource table of how much of each resource is in stock and how much the player has
 * marked to discard, built from the camp stock list passed to Set. Set updates the table in place,
 * so discard choices survive later stock updates. InvokeEventProvideResourceSetToThrowAway packs
 * the marked amounts into a temporary resource set, zeroes every mark, hands the set to listeners
 * and then destroys it. Disabling the component clears the table, so the next Set starts with no
 * marks.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
    public class PCDiscardResourceSetViewModel : MVVMGenericDefaultViewModel<List<PCScavengerCampStockElement>>
    {
        [Inject]
        private PCResourceSet.Factory ResourceSetFactory;

        /// <summary>
        /// Keyed by resource; each entry pairs the current stock (ResourceValue) with the amount
        /// marked for discard (DiscardValue). Entries persist across Set calls until the stock
        /// reaches zero or the component is disabled.
        /// </summary>
        private Dictionary<PCResource, PCDiscardResourceModel> _ResourcesToValueAndDiscardValue = new Dictionary<PCResource, PCDiscardResourceModel>();
        [MVVMBiding] public Dictionary<PCResource, PCDiscardResourceModel> ResourcesToValueAndDiscardValue => _ResourcesToValueAndDiscardValue;

        [MVVMBiding]
        public bool AnyResourcesChosenForDiscard => ResourcesToValueAndDiscardValue.Any(r => r.Value.DiscardValue != 0);

        public void Refresh()
        {
            InvokeEventModelViewChanged();
        }

        public override void Set(List<PCScavengerCampStockElement> resourceElements)
        {
            // A null list leaves the table untouched but is still passed to the base Set.
            if (resourceElements != null)
            {
                foreach (var res in resourceElements)
                {
                    var resource = res.Resource;
                    if (!resource)
                        continue;
                    // Supply amount is cast to int, so a supply of 12.7 gives 12; an element with
                    // no supply counts as 0.
                    var resourceValue = res.Supply ? (int)res.Supply.SupplyAmount : 0;
                    if (_ResourcesToValueAndDiscardValue.ContainsKey(resource))
                    {
                        _ResourcesToValueAndDiscardValue[resource].ResourceValue = resourceValue;
                        // When DifferenceValue is negative, the discard amount is set to the new
                        // stock value.
                        if (_ResourcesToValueAndDiscardValue[resource].DifferenceValue < 0)
                            _ResourcesToValueAndDiscardValue[resource].DiscardValue = resourceValue;
                    }
                    else
                        _ResourcesToValueAndDiscardValue.Add(resource, new PCDiscardResourceModel { ResourceValue = resourceValue, DiscardValue = 0 });
                    // Runs after every element, so any resource whose stock is 0 is dropped,
                    // together with its discard mark.
                    var toRemove = _ResourcesToValueAndDiscardValue.Where(r => r.Value.ResourceValue == 0).ToList();
                    foreach (var r in toRemove)
                        _ResourcesToValueAndDiscardValue.Remove(r.Key);
                }
            }

            base.Set(resourceElements);
        }

        [SerializeField] 
        private UnityEvent<PCResourceSet> EventProvideResourceSetToThrowAway;

        public void InvokeEventProvideResourceSetToThrowAway()
        {
            var resource = ResourceSetFactory.Create();

            foreach (var r in ResourcesToValueAndDiscardValue)
            {
                // Only positive amounts are added, so unmarked resources are left out of the set.
                if (r.Value.DiscardValue > 0)
                    resource.AddResource(r.Key, r.Value.DiscardValue);
            }
            // Marks are zeroed before the event fires, so they are already zero while listeners
            // run.
            ResetCachedDiscardValues();

            EventProvideResourceSetToThrowAway?.Invoke(resource);
            // The set is destroyed right after the event returns, so listeners must use it during
            // the call and keep no reference to it.
            UnityEngine.Object.DestroyImmediate(resource);
        }

        private void ResetCachedDiscardValues()
        {
            // Set all discarded resources to zero after a discard.
            foreach (var r in ResourcesToValueAndDiscardValue)
                r.Value.DiscardValue = 0;
        }

        private void OnDisable()
        {
            // Clearing the model and the table means the next Set rebuilds every entry with zero
            // discard.
            Model = null;
            _ResourcesToValueAndDiscardValue.Clear();
        }

        public void PickAllResourcesToggled(bool toggle)
        {
            foreach (var r in ResourcesToValueAndDiscardValue)
            {
                // Each entry handles the toggle itself through its own PickAllToggled.
                r.Value.PickAllToggled(toggle);
            }
        }
    }
}
