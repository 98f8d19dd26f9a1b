/*
 * Enables the next and previous storage navigation buttons only while more than one storage
 * building exists. OnEnable reads the current count and subscribes to count changes, and OnDisable
 * unsubscribes unless the game is reloading or quitting. With one storage the flag is false; with
 * two or more it is true.
 */
using PC;
using VM.MVVM;
using Zenject;
namespace PC.ViewModels
{
    public class PCStorageCountViewModel : VM.MVVM.MVVMViewModel
    {
        [Inject] private PCBuildingManager BuildingManager;

        [MVVMBiding] public bool CanSetNextOrPreviousStorage { get; set;}

        private void EnableOrDisableNavigationButtonsBasedOnStorageNumber(int storageInGameCount)
        {
            CanSetNextOrPreviousStorage = storageInGameCount > 1;
            InvokeEventModelViewChanged();
        }
        private void Set()
        {
            CanSetNextOrPreviousStorage = BuildingManager.GetState().CreatedStructures.StorageBuildingInstances.Count > 1;
            InvokeEventModelViewChanged();

            BuildingManager.GetState().CreatedStructures.EventNonSerializedStorageInstancesCountChanged -= EnableOrDisableNavigationButtonsBasedOnStorageNumber;
            BuildingManager.GetState().CreatedStructures.EventNonSerializedStorageInstancesCountChanged += EnableOrDisableNavigationButtonsBasedOnStorageNumber;
        }
        private void OnEnable()
        {
            Set();
        }
        private void OnDisable()
        {
            // While the game is reloading or quitting, the building state is not touched and the
            // handler stays registered.
            if(PCGameController.gameReloadingOrQuitting) return;

            BuildingManager.GetState().CreatedStructures.EventNonSerializedStorageInstancesCountChanged -= EnableOrDisableNavigationButtonsBasedOnStorageNumber;
        }

        /// <summary>
        /// This view model has no model, so its bindings are always treated as available.
        /// </summary>
        protected override bool IsModelNotNull()
        {
            return true;
        }
    }
}
