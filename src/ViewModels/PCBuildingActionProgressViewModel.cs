/*
 * Exposes a production action's progress, materials, activation text key and pause state to UI
 * bindings, and lets the UI toggle a manual pause. Set binds to the action's production submodule
 * by subscribing to its supply and material events. Each of those events funnels into one Refresh
 * that raises the model-changed event. Rebinding to a different action first removes the handlers
 * from the previous one, so only the current action can trigger refreshes.
 */
using PC.Buildings;
using PC.Citizens;
using UnityEngine;
using VM;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
    public class PCBuildingActionProgressViewModel : MVVMGenericDefaultViewModel<PCBuildingFunctionProgressAction>
    {
        [Inject]
        PCResourceSet.Factory ResourceSetFactory;

        [MVVMBiding]
        public float ActionProgress => Model.ProgressActionHandler.GetProductionSubmodule().GetProductionProgress();

        [MVVMBiding]
        public string ActivationDescriptionKey => ((VMAssetInstance<PCBuildingModeAsset, PCDataBuildingsModesTuple, PCBuildingModeInstance>)Model.Function.RelatedBuildingMode).Asset.Data.FlagActivationDescKey;

        [MVVMBiding]
        public PCResourceSet CurrentMaterials => Model.GetProductionSubmodule().GetMaterials;

        [MVVMBiding]
        public IPCBuildingFunctionModuleProductionProvider ProgressActionHandler => Model.ProgressActionHandler;

        /// <summary>
        /// True only when the submodule reports a pause and that pause is manual; a pause with
        /// IsManuallyPaused false still shows as running.
        /// </summary>
        [MVVMBiding]
        public bool IsProductionPaused => Model.GetProductionSubmodule().IsProductionPaused() && Model.GetProductionSubmodule().IsManuallyPaused;

        [MVVMBiding]
        public bool IsProductionRunning => !IsProductionPaused;

        /// <summary>
        /// Assigns Model through BindToProduction rather than the base Set. A null argument leaves
        /// the previous Model in place but still raises a change notification.
        /// </summary>
        public override void Set(PCBuildingFunctionProgressAction model)
        {
            BindToProduction(model);
            InvokeEventModelViewChanged();
        }

        private void Refresh()
        {
            InvokeEventModelViewChanged();
        }

        /// <summary>
        /// Discards its argument so it can be attached to events whose handlers take a production
        /// submodule.
        /// </summary>
        private void Refresh(PCBuildingFunctionModuleProductionSubmodule a)
        {
            Refresh();
        }

        /// <summary>
        /// Discards its argument so it can be attached to events whose handlers take a workforce.
        /// </summary>
        private void Refresh(PCCitizenWorkforce a)
        {
            Refresh();
        }

        void BindToProduction(PCBuildingFunctionProgressAction model)
        {
            if (model == null) return;
            // Returning when the same action is passed again avoids subscribing the handlers
            // twice.
            if (Model != model)
                UnbindFromProduction();
            else
                return;
            Model = model;
            Model.GetProductionSubmodule().EventNeededSuppliesArePrepared += Refresh;
            Model.GetProductionSubmodule().EventNeededSuppliesAreUnprepared += Refresh;
            Model.GetProductionSubmodule().EventProvidedMaterialsStatusChanged += Refresh;
        }

        void UnbindFromProduction()
        {
            if (Model == null) return;
            Model.GetProductionSubmodule().EventStartingProductionCycle -= Refresh;
            Model.GetProductionSubmodule().EventFinishedProductionCycle -= Refresh;
            Model.GetProductionSubmodule().EventNeededSuppliesArePrepared -= Refresh;
            Model.GetProductionSubmodule().EventNeededSuppliesAreUnprepared -= Refresh;
            Model.GetProductionSubmodule().EventProvidedMaterialsStatusChanged -= Refresh;
            Model = null;
        }

        /// <summary>
        /// Requires a bound Model. True requests a manual pause and false lifts it.
        /// </summary>
        public void OnPauseProductionToggle(bool toggle)
        {
            if (toggle)
                Model.GetProductionSubmodule().ManuallyPauseProduction();
            else
                Model.GetProductionSubmodule().ManuallyUnpauseProduction();
        }
    }
}
