/*
 * Exposes one collectable game event instance to the bound UI. It provides the instance's header
 * and body localization keys and a collected-versus-total count, and a UnityEvent hands the
 * instance back when the view reports a selection.
 */
using PC.GameEvents;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using VM.MVVM;

namespace PC
{
    public class PCCollectableEventViewModel : MVVMGenericDefaultViewModel<PCGameEventInstance>
    {
        public UnityEvent<PCGameEventInstance> EventCollectableEventInstanceSelected;

        [MVVMBiding] public PCGameEventInstance CollectableEventInstance => Model;

        [MVVMBiding]
        public string CollectableNameKey => Model.HubAsset.Data.EventHeaderLocalizationKey;
        
        [MVVMBiding]
        public string CollectableDescriptionKey => Model.HubAsset.Data.BodyLocalizationKey;
        
        /// <summary>
        /// Both numbers come from the instance's runtime event manager, so 3 collected of 10
        /// renders as "3 / 10".
        /// </summary>
        [MVVMBiding]
        public string CollectableCountString =>
            $"{Model.RuntimeEventManager.CollectedCollectableEvents.Count} / {Model.RuntimeEventManager.CollectableEventsCount}";

        public void OnCollectableEventInstanceSelected()
        {
            EventCollectableEventInstanceSelected?.Invoke(Model);
        }
    }
}
