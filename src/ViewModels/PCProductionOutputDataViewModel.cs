/*
 * Provides the daily output shown for a resource-production function: one formatted amount per
 * potential product, plus an icon and amount for the first product alone. Set attaches Refresh to
 * the first workforce's value and emergency-shift events, so views re-read the properties when
 * either changes, and OnDisable detaches them. Each amount is the module's outcome for a work time
 * taken from the first day phase, lengthened when the emergency shift is on.
 */
using System.Collections.Generic;
using System.Linq;
using PC.Buildings;
using PC.Citizens;
using PC.Conditions;
using UnityEngine;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
    public class PCProductionOutputDataViewModel :
        MVVMGenericDefaultViewModel<IPCBuildingFunctionModuleProductionProvider>
    {
        /// <summary>
        /// Injected by Zenject; the first day phase and the emergency-shift factor set the work
        /// time.
        /// </summary>
        [Inject] 
        private PCDefaults Defaults;
        
        /// <summary>
        /// Raises the view-changed event after every call, even when the model is null or
        /// unchanged.
        /// </summary>
        public override void Set(IPCBuildingFunctionModuleProductionProvider model)
        {
            BindToProduction(model);
            
            InvokeEventModelViewChanged();
        }

        /// <summary>
        /// A null model is ignored before any unbinding, so the current binding stays in place. A
        /// different model first releases the old workforce's handlers.
        /// </summary>
        private void BindToProduction(IPCBuildingFunctionModuleProductionProvider model)
        {
            //cancel if this model is already bound
            if (model == null)
                return;
            
            if(Model != model)
                UnbindFromProduction();
            else
                return;

            Model = model;
            var buildingFunctionWithWorkforces = Model as PCBuildingFunctionWithWorkforces;
            // Only the first workforce is observed, and unbinding must find the same object there
            // to remove the handlers.
            if (buildingFunctionWithWorkforces != null && buildingFunctionWithWorkforces.Workforces.First() != null)
            {
                buildingFunctionWithWorkforces.Workforces.First().EventWorkforceValueChanged += Refresh;
                buildingFunctionWithWorkforces.Workforces.First().EventNonSerializedEmergencyShiftEnabledChanged += Refresh;
            }
        }

        private void Refresh()
        {
            InvokeEventModelViewChanged();
        }

        /// <summary>
        /// Matches an event that passes the workforce; the argument is unused.
        /// </summary>
        private void Refresh(PCCitizenWorkforce a)
        {
            Refresh();
        }

        private void UnbindFromProduction()
        {
            if (Model == null)
                return;

            var buildingFunctionWithWorkforces = Model as PCBuildingFunctionWithWorkforces;
            if (buildingFunctionWithWorkforces != null && buildingFunctionWithWorkforces.Workforces.First() != null)
            {
                buildingFunctionWithWorkforces.Workforces.First().EventWorkforceValueChanged -= Refresh;
                buildingFunctionWithWorkforces.Workforces.First().EventNonSerializedEmergencyShiftEnabledChanged -= Refresh;
            }
            Model = null;
        }
        
        [MVVMBiding]
        public List<PCProductionOutputResourceModel> ProductionDailyResourcesList
        {
            get
            {
                List<PCProductionOutputResourceModel> outputList = new List<PCProductionOutputResourceModel>();

                // Empty list when Model is not a resource-production function; otherwise one entry
                // per potential product.
                var productionFunction = Model as PCBuildingFunctionResourceProduction;
                if (productionFunction != null)
                    foreach (var product in productionFunction.GetResourceProductionModule().GetPotentialProducts
                        .ValueByResource)
                    {
                        var resource = product.Key;

                        var output = new PCProductionOutputResourceModel();
                        output.ResourceIcon = resource != null ? resource.Icon : null;

                        var workforce = productionFunction.Workforces.First();
                        // The base work time is Item2 of the first phase. With the emergency shift
                        // on it grows by that value times EmergencyShiftTicks, truncated: for 10
                        // and a factor of 0.5 it is 10 + 5 = 15 ticks.
                        int workTime = Defaults.Data.Phases[0].Item2;
                        if (workforce && workforce.IsEmergencyShiftEnabled)
                        {
                            workTime = workTime + (int)(workTime * Defaults.Data.EmergencyShiftTicks);
                        }
                        
                        // Formatted to one decimal place. A product key that does not test true
                        // shows "0.0", and its icon stays null.
                        output.ProductionOutputString = resource
                            ? productionFunction.GetResourceProductionModule().GetDailyProductionOutcomeForSpecificWorkTimeLength(
                                resource.GetId(), workTime,
                                false).ToString("0.0")
                            : "0.0";

                        outputList.Add(output);
                    }

                return outputList;
            }
        }

        [MVVMBiding]
        public Sprite ProductionDailySingleResourceIcon
        {
            get
            {
                // Icon of the first potential product, or null when there is none or Model is not
                // a resource-production function.
                var model = Model as PCBuildingFunctionResourceProduction;
                if (model != null)
                {
                    PCResource targetResource =
                        model.GetResourceProductionModule().GetPotentialProducts.ValueByResource.Keys
                            .FirstOrDefault();
                    return targetResource == null ? null : targetResource.Icon;
                }

                return null;
            }
        }

        [MVVMBiding]
        public string ProductionDailySingleResourceString
        {
            get
            {
                // Same work-time rule and formatting as the list entries, applied to the first
                // potential product only.
                var model = Model as PCBuildingFunctionResourceProduction;
                if (model != null)
                {
                    var workforce = model.Workforces.First();
                    PCResource targetResource =
                        model.GetResourceProductionModule().GetPotentialProducts.ValueByResource.Keys
                            .FirstOrDefault();
                    
                    int workTime = Defaults.Data.Phases[0].Item2;
                    if (workforce && workforce.IsEmergencyShiftEnabled)
                    {
                        workTime = workTime + (int)(workTime * Defaults.Data.EmergencyShiftTicks);
                    }

                    return targetResource
                        ? model.GetResourceProductionModule().GetDailyProductionOutcomeForSpecificWorkTimeLength(
                                targetResource.GetId(), workTime,
                                false).ToString("0.0"): "0.0";
                }
                return "0.0";
            }
        }

        /// <summary>
        /// Unity disable callback: detaches from the workforce so no refresh reaches a disabled
        /// view.
        /// </summary>
        private void OnDisable()
        {
            UnbindFromProduction();
            Model = null;
        }

    }
}
