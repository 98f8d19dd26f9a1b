/*
 * Reports whether a building instance can be moved (it has a primary workforce) and forwards move
 * requests to the grid controller. It listens to citizen added and removed events on that
 * workforce to refresh bindings, removing the handlers from the old model before a new one is set.
 */
using PC.Buildings;
using PC.Citizens;
using PC.TerrainGrid;
using UnityEngine;
using VM;
using VM.MVVM;

namespace PC.ViewModels
{
    public class PCBuildingMoveViewModel : MVVMGenericDefaultViewModel<PCBuildingInstance>
    {
        [MVVMBiding]
        public bool CanBeMoved => Model && Model.GetPrimaryWorkforce();
        public override void Set(PCBuildingInstance model)
        {
            // Must run before base.Set replaces Model, since it unsubscribes from the current
            // model's workforce.
            UnassignCallbacks();
            base.Set(model);

            if (Model && Model.GetPrimaryWorkforce())
            {
                Model.GetPrimaryWorkforce().EventCitizenAdded += OnWorkforceValueChanged;
                Model.GetPrimaryWorkforce().EventCitizenRemoved += OnWorkforceValueChanged;
            }
        }

        private void OnWorkforceValueChanged(PCCitizenWorkforce workforce, PCCitizen citizen)
        {
            InvokeEventModelViewChanged();
        }
        
        public void RequestBuildingMove()
        {
            PCTerrainGridController.Instance.RequestBuildingMove(Model);
        }

        private void UnassignCallbacks()
        {
            if (Model && Model.GetPrimaryWorkforce())
            {
                Model.GetPrimaryWorkforce().EventCitizenAdded -= OnWorkforceValueChanged;
                Model.GetPrimaryWorkforce().EventCitizenRemoved -= OnWorkforceValueChanged;
            }
        }

        private void OnDestroy()
        {
            // Unsubscribing is skipped while the game is reloading or quitting.
            if (!PCGameController.gameReloadingOrQuitting)
                UnassignCallbacks();
        }
    }
}
