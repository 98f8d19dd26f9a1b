/*
 * Fills a dropdown with the translated names of a building instance's unlocked functions and
 * activates the function the player picks. Dropdown positions map to the list from
 * GetActiveFunctions, so ModesNames, ActiveModeIndex and HandleModeSelected all share that
 * filtering and order. Modes differs: it also keeps a locked function when its mode is the active
 * one.
 */
using System.Collections.Generic;
using PC.Buildings;
using PC.Extensions;
using Sirenix.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using VM;
using VM.MVVM;

namespace PC.ViewModels
{
    public class PCBuildingInstanceModesViewModel : MVVMGenericDefaultViewModel<PCBuildingInstance>
    {
        [SerializeField] TMP_Dropdown ModesDropdown;
        /// <summary>
        /// Raised after a mode switch so the surrounding panel can refresh.
        /// </summary>
        public UnityEvent EventRefreshPanelEvent;

        public override void Set(PCBuildingInstance model)
        {
            // Cleared before base.Set so stale options disappear even when the new model or the
            // dropdown is missing.
            if (ModesDropdown) ModesDropdown.ClearOptions();

            base.Set(model);
            if (!Model || !ModesDropdown)
            {
                return;
            }

            ModesDropdown.AddOptions(ModesNames);
            // Selecting without notify keeps the dropdown's change callback from firing
            // HandleModeSelected during setup.
            ModesDropdown.SetValueWithoutNotify(ActiveModeIndex);
        }


        /// <summary>
        /// Skips locked functions unless their mode is the active one; Model must be set.
        /// </summary>
        [MVVMBiding]
        public List<KeyValuePair<PCBuildingFunctionAbstract, PCBuildingInstance>> Modes
        {
            get
            {
                var modeBindings = new List<KeyValuePair<PCBuildingFunctionAbstract, PCBuildingInstance>>();
                foreach (var f in Model.Functions)
                {
                    var bm = f.Function.RelatedBuildingMode;
                    
                    if(bm.IsLocked(f) && Model.ActiveFunction.Function.RelatedBuildingMode != bm)
                        continue;
                    modeBindings.Add(new KeyValuePair<PCBuildingFunctionAbstract, PCBuildingInstance>(f, Model));
                }

                return modeBindings;
            }
        }


        /// <summary>
        /// Unlocked functions in Model.Functions order; empty when there is no model.
        /// </summary>
        private List<PCBuildingFunctionAbstract> GetActiveFunctions()
        {
            var activeFunctions = new List<PCBuildingFunctionAbstract>();
            if (Model)
            {
                foreach (var function in Model.Functions)
                {
                    var bm = function.Function.RelatedBuildingMode;
                    if(bm.IsLocked(function))
                        continue;
                    activeFunctions.Add(function);
                }
            }

            return activeFunctions;
        }

        [MVVMBiding]
        public List<string> ModesNames
        {
            get
            {
                var modesNamesToReturn = new List<string>();
                var activeFunctions = GetActiveFunctions();
                if (Model && !activeFunctions.IsNullOrEmpty())
                {
                    foreach (var function in activeFunctions)
                    {
                        modesNamesToReturn.Add(function.Function.FunctionNameKey.GetTranslationFromId());
                    }
                }
                
                return modesNamesToReturn;
            }
        }


        /// <summary>
        /// 0 when the active function is locked and so not in the list, instead of the -1 IndexOf
        /// would give.
        /// </summary>
        [MVVMBiding]
        public int ActiveModeIndex
        {
            get
            {
                var activeFunctions = GetActiveFunctions();

                if (!activeFunctions.Contains(Model.ActiveFunction))
                    return 0;

                return activeFunctions.IndexOf(Model.ActiveFunction);
                
            }
        }

        /// <summary>
        /// Indexes outside the active-function list are ignored; on success the function is
        /// activated and the refresh event raised.
        /// </summary>
        public void HandleModeSelected(int modeIndex)
        {
            var activeFunctions = GetActiveFunctions();
            if (modeIndex < 0 || modeIndex > activeFunctions.Count - 1)
                return;
            
            var function = activeFunctions[modeIndex];
            Model.ActivateFunction(function);
            EventRefreshPanelEvent?.Invoke();
        }
    }
}
