/*
 * Lists a building's functions whose mode is not locked, calling IsLocked with null in place of an
 * instance function; Model must be set before Modes is read.
 */
using System.Collections.Generic;
using PC.Buildings;
using UnityEngine;
using VM;
using VM.MVVM;

namespace PC.ViewModels
{
    public class PCBuildingModesFromPCBuildingViewModel : MVVMGenericDefaultViewModel<PCBuilding>
    {
        public override void Set(PCBuilding model)
        {
            base.Set(model);
        }

        [MVVMBiding]
        public List<PCBuildingFunction> Modes
        {
            get
            {
                var modesToReturn = new List<PCBuildingFunction>();
                foreach (var mode in Model.Functions)
                {
                    if(!mode.RelatedBuildingMode.IsLocked(null))
                        modesToReturn.Add(mode);
                }
                
                return modesToReturn; 
            }
        }
    }
}
