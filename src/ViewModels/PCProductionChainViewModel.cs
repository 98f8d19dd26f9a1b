/*
 * Exposes the production state of one building function to bound UI, recomputing every value from
 * the current Model whenever it is read. Set rebinds the view model: it removes handlers from the
 * previous model's production submodule and first workforce, subscribes the same handlers on the
 * new model, then raises the change notification. Each subscribed event funnels into Refresh,
 * which raises the notification again so bound properties are re-read. Several properties cast
 * Model to a more specific function type and fall back to null, zero or false when it is not that
 * type. OnDisable releases the subscriptions.
 */
using PC.Citizens;
using System.Linq;
using VM.MVVM;
using Zenject;
using UnityEngine;
using System.Collections.Generic;
using System;

namespace PC.ViewModels
{
    public class PCProductionChainViewModel : MVVMGenericDefaultViewModel<IPCBuildingFunctionModuleProductionProvider>
    {
        /// <summary>
        /// Filled in by Zenject injection; only WorkersResting reads it, for the current schedule
        /// phase name.
        /// </summary>
        [Inject]
        private PCCitizenScheduleManager ScheduleManager;

        /// <summary>
        /// Passing null leaves the view model unbound with Model null, and the change notification
        /// is still raised.
        /// </summary>
        public override void Set(IPCBuildingFunctionModuleProductionProvider model) 
        {
            BindToProduction(model);
            InvokeEventModelViewChanged();
        }

        private void BindToProduction(IPCBuildingFunctionModuleProductionProvider model)
        {
            // Unbinding first removes the handlers from the old submodule before Model is
            // replaced; without it the old model would keep raising Refresh on this view model.
            UnbindFromProductionAndMakeModelNull();
            if (model == null)
                return;

            Model = model;
            Model.GetProductionSubmodule().EventNeededSuppliesArePrepared += Refresh;
            Model.GetProductionSubmodule().EventNeededSuppliesAreUnprepared += Refresh;
            Model.GetProductionSubmodule().EventProvidedMaterialsStatusChanged += Refresh;

            // Only functions that carry workforces get the workforce subscription, and only the
            // first workforce in the collection is watched.
            PCBuildingFunctionWithWorkforces workFunction = Model as PCBuildingFunctionWithWorkforces;
            if (workFunction != null && workFunction.Workforces.First() != null)
            {
                workFunction.Workforces.First().EventWorkforceValueChanged += Refresh;
            }
        }

        private void Refresh()
        {
            InvokeEventModelViewChanged();
        }
        /// <summary>
        /// These overloads match the event delegate signatures and ignore the argument; method
        /// group conversion picks the matching overload for both += and -=, so unbinding removes
        /// exactly what binding added.
        /// </summary>
        private void Refresh(PCBuildingFunctionModuleProductionSubmodule a) => Refresh();
        private void Refresh(PCCitizenWorkforce a) => Refresh();

        /// <summary>
        /// Mirrors BindToProduction handler for handler. Clearing Model makes a second call, for
        /// example OnDisable followed by Set, return early.
        /// </summary>
        private void UnbindFromProductionAndMakeModelNull()
        {
            if (Model == null)
                return;

            Model.GetProductionSubmodule().EventNeededSuppliesArePrepared -= Refresh;
            Model.GetProductionSubmodule().EventNeededSuppliesAreUnprepared -= Refresh;
            Model.GetProductionSubmodule().EventProvidedMaterialsStatusChanged -= Refresh;

            PCBuildingFunctionWithWorkforces workFunction = Model as PCBuildingFunctionWithWorkforces;
            if (workFunction != null && workFunction.Workforces.First() != null)
            {
                workFunction.Workforces.First().EventWorkforceValueChanged -= Refresh;
            }

            Model = null;
        }

        [MVVMBiding]
        public PCResourceSet CurrentProducts
        {
            get
            {
                // Non-resource-production functions have no potential products, so null is
                // returned and Heaps then shows every production heap.
                PCBuildingFunctionResourceProduction resourceProductionFunction = Model as PCBuildingFunctionResourceProduction;
                if (resourceProductionFunction != null)
                    return resourceProductionFunction.GetResourceProductionModule().GetPotentialProducts;
                else
                    return null;
            }
        }

        [MVVMBiding]
        public PCResourceSet CurrentMaterials => Model.GetProductionSubmodule().GetMaterials;

        [MVVMBiding]
        public float Efficiency
        {
            get
            {
                // Reports 0 for functions that are not resource production.
                PCBuildingFunctionResourceProduction resourceProductionFunction = Model as PCBuildingFunctionResourceProduction;
                if (resourceProductionFunction != null)
                    return resourceProductionFunction.GetResourceProductionModule().GetDailyEfficiency();
                else
                    return 0;
            }
        }

        [MVVMBiding]
        public float Progress => Model.GetProductionSubmodule().GetProductionProgress();

        /// <summary>
        /// CeilToInt rounds up, so a Progress of 0.421 becomes 42.1, then 43, shown as "43%".
        /// </summary>
        [MVVMBiding]
        public string ProgressString => string.Format("{0}%", Mathf.CeilToInt(Progress * 100));

        /// <summary>
        /// True only when production is paused and the pause is also flagged as manual.
        /// </summary>
        [MVVMBiding]
        public bool IsProductionPaused => Model.GetProductionSubmodule().IsProductionPaused() && Model.GetProductionSubmodule().IsManuallyPaused;

        [MVVMBiding]
        public bool IsProductionRunning => !IsProductionPaused;

        [MVVMBiding]
        public bool WorkersResting
        {
            get
            {
                PCCitizenWorkforce workforce = Model.GetProductionSubmodule().GetWorkforce();
                if (workforce == null)
                    return false;

                // An empty WorkingCitizens list makes Any false, so the result then depends only
                // on whether the phase is "Phase_Rest" or "Phase_Leisure".
                return !workforce.WorkingCitizens.Any(c => c.IsInWorkplace()) && (ScheduleManager.Phase == "Phase_Rest" || ScheduleManager.Phase == "Phase_Leisure");
            }
        }

        /// <summary>
        /// Equal RGB components give a neutral grey while workers rest; otherwise a fixed
        /// blue-leaning tint is used.
        /// </summary>
        [MVVMBiding]
        public Color ProgressBarColor => WorkersResting ? new Color(0.7075472f, 0.7075472f, 0.7075472f) : new Color(0.5254902f, 0.6313726f, 0.8313726f);

        [MVVMBiding]
        public PCBuildingFunctionModuleProductionSubmodule ProductionSubmodule => Model.GetProductionSubmodule();

        [MVVMBiding]
        public List<PCResourceHeap> Heaps 
        {
            get
            {
                // If the function has potential products, for example wood and stone, only
                // production heaps holding wood or stone are returned; with no products or an
                // empty set, every production heap is returned.
                PCResourceSet currentProducts = CurrentProducts;
                List<PCResource> resourcesToDisplay = new();
                if (currentProducts && !currentProducts.ValueByResource.IsNullOrEmpty())
                {
                    resourcesToDisplay = currentProducts.ValueByResource.Keys.ToList();
                }
                if (!resourcesToDisplay.IsNullOrEmpty())
                {
                    return Model.GetProductionSubmodule().HeapManager.Heaps.FindAll(heap => heap.IsProductionResource && resourcesToDisplay.Contains(heap.Resource));
                }
                return Model.GetProductionSubmodule().HeapManager.Heaps.FindAll(heap => heap.IsProductionResource);
            }
        }
        
        [MVVMBiding]
        public List<PCResourceSupply> Supplies => Model.GetProductionSubmodule().SupplyManager.Supplies;

        [MVVMBiding]
        public bool IsExperienceGatheringFunction => Model is PCBuildingFunctionExperienceGathering;

        [MVVMBiding]
        public bool ShowProductionTooltip => !IsExperienceGatheringFunction;

        [MVVMBiding]
        public bool IsEmergencyShiftActive
        {
            get
            {
                PCCitizenWorkforce workforce = Model.GetProductionSubmodule().GetWorkforce();
                if (workforce == null)
                    return false;

                // Counts as active when the shift is running or merely enabled.
                return workforce.IsEmergencyShiftActive || workforce.IsEmergencyShiftEnabled;
            }

        }

        [MVVMBiding]
        public string ProductionHeaderKey => IsExperienceGatheringFunction ? LocalizationStaticKeys.BUILDINGPANEL_Building_ExpGatheringFunction : LocalizationStaticKeys.BUILDINGPANEL_Building_ProductionChain_Header;

        /// <summary>
        /// Yields the same object cast to the resource production type, or null for any other
        /// function type.
        /// </summary>
        [MVVMBiding]
        public PCBuildingFunctionResourceProduction ResourceProduction => Model is PCBuildingFunctionResourceProduction ? Model as PCBuildingFunctionResourceProduction : null;

        /// <summary>
        /// Drops the event subscriptions when disabled so the submodule and workforce stop invoking
        /// this view model.
        /// </summary>
        private void OnDisable()
        {
            UnbindFromProductionAndMakeModelNull();
        }

        /// <summary>
        /// A toggle of true pauses production manually and false resumes it; both go straight to
        /// the production submodule.
        /// </summary>
        public void OnProductionPauseToggle(bool toggle)
        {
            if (toggle)
            {
                Model.GetProductionSubmodule().ManuallyPauseProduction();
            }
            else
            {
                Model.GetProductionSubmodule().ManuallyUnpauseProduction();
            }
        }
    }
}
