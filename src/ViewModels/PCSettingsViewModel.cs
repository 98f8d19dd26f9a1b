/*
 * Exposes two visibility flags to bindings without any model. ShowPcSpecificElements stays true,
 * and ShowMainMenuSpecificElementsInGame is set false on each enable.
 */
using MVVM.Extensions;
using PC;
using PC.SaveLoad;
using UnityEngine;
using UnityEngine.UI;
using VM;
using VM.MVVM;
using PC.GameTime;

namespace PC.ViewModels
{
    public class PCSettingsViewModel : MVVMViewModel
    {
        [MVVMBidingAttribute]
        public bool ShowPcSpecificElements { get; private set; } = true;

        [MVVMBidingAttribute]
        public bool ShowMainMenuSpecificElementsInGame { get; private set; } = true;
        
        protected override bool IsModelNotNull()
        {
            // Reports a model as present so the bindings still run.
            return true;
        }

        private void OnEnable()
        {
            ShowMainMenuSpecificElementsInGame = false;
            Set();
        }

        public void Set()
        {
            InvokeEventModelViewChanged();
        }

    }
}
