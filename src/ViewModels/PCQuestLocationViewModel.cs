/*
 * Binds a tuple of a location object and its marker type. The go-to button forwards only the
 * object, Item1, to listeners.
 */
using PC.Quests;
using UnityEngine;
using Zenject;
using VM.MVVM;
using UnityEngine.Events;

namespace PC.ViewModels
{
    public class PCQuestLocationViewModel : MVVMGenericDefaultViewModel<(object,PCQuestsLocationController.MarkerType)>
    {
        public UnityEvent<object> EventGoToLocationButton;

        public void OnGoToLocationButton()
        {
            EventGoToLocationButton?.Invoke(Model.Item1);
        }
    }
}
