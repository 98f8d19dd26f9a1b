/*
 * Binds the injected game events manager as its model each time the component is enabled, and
 * publishes the collected collectable instances from the manager's state. It also tracks which
 * instance is selected, and selections made through OnSelectCollectableEventInstance are pushed to
 * bound views.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using VM.MVVM;
using Zenject;
using PC.GameEvents;

namespace PC
{
    public class PCEventsManagerViewModel : MVVMGenericDefaultViewModel<PCGameEventsManager>
    {
        #region Dependencies

        [Inject] private PCGameEventsManager EventsManager;

        #endregion

        [MVVMBiding]
        public List<PCGameEventInstance> CollectedCollectables => Model.GetState().CollectedCollectableEvents;
        [MVVMBiding] public PCGameEventInstance SelectedCollectableEventInstance { get; set; }
        [MVVMBiding] public bool AnyCollectedCollectables => !CollectedCollectables.IsNullOrEmpty();

        private void OnEnable()
        {
            // Set must run before the check below, because both AnyCollectedCollectables and
            // CollectedCollectables read Model.
            Set(EventsManager);

            // Preselects the first collected instance when any exist. With a null or empty list,
            // the previous selection is left as it was.
            if (AnyCollectedCollectables)
            {
                SelectedCollectableEventInstance = CollectedCollectables.FirstOrDefault();
            }
        }

        public void OnSelectCollectableEventInstance(PCGameEventInstance collectable)
        {
            SelectedCollectableEventInstance = collectable;
            InvokeEventModelViewChanged();
        }
    }
}
