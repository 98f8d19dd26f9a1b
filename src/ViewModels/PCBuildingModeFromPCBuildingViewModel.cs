/*
 * Binds the description, icon and name of a building function's related mode asset; Model must be
 * set before any binding is read.
 */
using PC;
using PC.Buildings;
using UnityEngine;
using VM;
using VM.MVVM;

namespace PC.ViewModels
{
    public class PCBuildingModeFromPCBuildingViewModel : MVVMGenericDefaultViewModel<PCBuildingFunction>
    {
        [MVVMBiding] public string Description => Model.RelatedBuildingMode.Asset.Data.Description;
        [MVVMBiding] public Sprite Icon => Model.RelatedBuildingMode.Asset.GetIcon;
        [MVVMBiding] public string ModeName => Model.RelatedBuildingMode.Asset.Data.Name;
    }
}
