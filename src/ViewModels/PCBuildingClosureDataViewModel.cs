/*
 * Exposes a building's closure state to the UI, falling back to empty text and zero progress when
 * data or timer is absent.
 */
using PC.Buildings;
using UnityEngine;
using VM.MVVM;

namespace PC.ViewModels
{
    public class PCBuildingClosureDataViewModel : MVVMGenericDefaultViewModel<PCBuildingClosureData>
    {
        [MVVMBiding]
        public PCBuildingClosureData ClosureData => Model;

        [MVVMBiding]
        public string ClosureDescriptionKey => !Model ? "" : Model.LocalizationKey;

        [MVVMBiding]
        public float ClosureProgress => !Model ? 0 : (!Model.Timer ? 0f : Model.Timer.Percent);

        [MVVMBiding]
        public bool IsInfinitelyClosed => Model && Model.IsInfinitelyClosed;
        
        /// <summary>
        /// Runs every frame, so the timer-driven ClosureProgress reaches the view without a
        /// separate event.
        /// </summary>
        void Update()
        {
            InvokeEventModelViewChanged();
        }
    }
}
