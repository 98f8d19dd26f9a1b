/*
 * Drives one mode entry, pairing a function (Key) with its building instance (Value), and
 * activates that function through a toggle or a direct call. Set switches the toggle on without
 * notify only when the paired function is the instance's active one, and invokes OnModeUnlocked on
 * every Set. ToggleMode activates on switch-on and raises OnModeActivated; a switch-off is forced
 * only when this mode is not active.
 */
using System.Collections.Generic;
using PC.Buildings;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VM;
using VM.MVVM;

namespace PC.ViewModels
{
    public class PCBuildingModeViewModel : MVVMGenericDefaultViewModel<KeyValuePair<PCBuildingFunctionAbstract, PCBuildingInstance>>
    {
        public UnityEvent OnModeActivated;
        public UnityEvent OnModeUnlocked;

        [SerializeField] Toggle MyToggle;

        public override void Set(KeyValuePair<PCBuildingFunctionAbstract, PCBuildingInstance> model)
        {
            base.Set(model);
            // A toggle for an inactive mode is left untouched rather than switched off.
            if (model.Value && model.Value.ActiveFunction == model.Key)
            {
                MyToggle?.SetIsOnWithoutNotify(true);
            }

            OnModeUnlocked.Invoke();
        }


        public PCBuildingInstance BuildingInstance => Model.Value;
        public PCBuildingFunctionAbstract Mode => Model.Key;

        [MVVMBiding]
        public string Description => Mode.Function.RelatedBuildingMode.Asset.Data.Description;

        [MVVMBiding]
        public Sprite Icon => Mode.Function.RelatedBuildingMode.Asset.GetIcon;

        [MVVMBiding]
        public string ModeName => Mode.Function.RelatedBuildingMode.Asset.Data.Name;

        public void ActivateMode()
        {
            BuildingInstance.ActivateFunction(Mode);
        }

        /// <summary>
        /// Switching off the active mode does nothing, so the instance keeps its active function.
        /// </summary>
        public void ToggleMode(bool active)
        {
            if (active)
            {
                BuildingInstance.ActivateFunction(Mode);
                OnModeActivated.Invoke();
            }
            else if (BuildingInstance.ActiveFunction != Mode)
                MyToggle.isOn = false;
        }
    }
}
