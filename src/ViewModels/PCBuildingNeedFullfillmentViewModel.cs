/*
 * Passes the icon, name and description of a need-fulfillment data object to bindings.
 */
using UnityEngine;
using VM;
using VM.MVVM;
using VM.Odin;

namespace PC.ViewModels
{
    public class PCBuildingNeedFullfillmentViewModel : MVVMGenericDefaultViewModel<PCBuildingNeedFullfillmentData>
    {
        [MVVMBiding]
        public Sprite Icon => Model.Icon;
        [MVVMBiding]
        public string Name => Model.Name;
        [MVVMBiding]
        public string Description => Model.Description;
    }
}
