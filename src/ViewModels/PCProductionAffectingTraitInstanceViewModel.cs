/*
 * Shows how one trait changes a production building's daily output for each resource. The trait
 * model lists target building-mode IDs with parallel FloatValues and IntValues, and the entry at
 * the index of the building's active mode ID supplies the value used. DailyOutputTraitChange picks
 * the calculation by the trait's functional type. It returns an empty list when no production
 * module is set, when the trait does not target the active mode, or when the type is neither of
 * the two handled ones. Assigning ResourceProductionModule notifies bindings so that the list is
 * re-read.
 */
using System.Collections.Generic;
using System.Linq;
using ModestTree;
using PC.Extensions;
using PC.Parameters;
using PC.Traits;
using VM.MVVM;

namespace PC.ViewModels {

    public class PCProductionAffectingTraitInstanceViewModel : MVVMGenericDefaultViewModel<PCTraitInstance> {

        private PCBuildingFunctionModuleResourceProduction _ResourceProductionModule;

        [MVVMBiding]
        public string TraitName => Model.NameKey.GetTranslationFromId();

        [MVVMBiding]
        public PCBuildingFunctionModuleResourceProduction ResourceProductionModule {
            get => _ResourceProductionModule;

            set {
                _ResourceProductionModule = value;
                InvokeEventModelViewChanged();
            }
        }

        /// <summary>
        /// Walks from the module to its building's active function mode, and is an empty string
        /// when no module is set.
        /// </summary>
        private string BuildingModeID => ResourceProductionModule ==null ? "" : ResourceProductionModule.BuildingInstance.ActiveFunction.Function.RelatedBuildingMode.Asset.Data.ID;

        [MVVMBiding]
        public List<PCProductionEfficiencyResourcesModel> DailyOutputTraitChange {
            get {
                List<PCProductionEfficiencyResourcesModel> calculateModifyBuildingProductionTimeEfficiency = new List<PCProductionEfficiencyResourcesModel>();
                if (ResourceProductionModule == null || !Model.TargetIDs.Contains(BuildingModeID)) {
                    return calculateModifyBuildingProductionTimeEfficiency;
                }

                switch (Model.FunctionalType) {
                    case PCDataTraitsTuple.EFunctionalType.ModifyBuildingProductionTime: {
                        calculateModifyBuildingProductionTimeEfficiency = CalculateModifyBuildingProductionTimeEfficiencies();
                        break;
                    }
                    case PCDataTraitsTuple.EFunctionalType.ModifyModeProducts: {
                        calculateModifyBuildingProductionTimeEfficiency = CalculateModifyModeProductsEfficiencies();
                        break;
                    }
                }
                
                return calculateModifyBuildingProductionTimeEfficiency;
            }
        }

        /// <summary>
        /// Scales each product's daily outcome by the negated float value. For example, an outcome
        /// of 10 with a value of 0.2 gives an efficiency of -2, and a value of -0.2 gives +2.
        /// </summary>
        private List<PCProductionEfficiencyResourcesModel> CalculateModifyBuildingProductionTimeEfficiencies() {
            List<PCProductionEfficiencyResourcesModel> calculateModifyBuildingProductionTimeEfficiency = new List<PCProductionEfficiencyResourcesModel>();
            if (ResourceProductionModule == null || ResourceProductionModule.GetPotentialProducts == null ||
                !Model.TargetIDs.Contains(BuildingModeID)) {
                return calculateModifyBuildingProductionTimeEfficiency;
            }

            // The value list is read at the same index as the matching target ID, so an entry must
            // exist at that index.
            int index = Model.TargetIDs.IndexOf(BuildingModeID);
            float productionTimeOffset = Model.FloatValues[index] * -1;
            // One entry is added per potential product resource, in the dictionary's key order.
            foreach (PCResource productionResource in ResourceProductionModule.GetPotentialProducts.ValueByResource.Keys) {
                PCProductionEfficiencyResourcesModel productionEfficiencyResource =
                    new PCProductionEfficiencyResourcesModel {
                        Resource = productionResource,
                        Efficiency = ResourceProductionModule.GetDailyProductionOutcome(productionResource.GetId()) * productionTimeOffset
                    };

                calculateModifyBuildingProductionTimeEfficiency.Add(productionEfficiencyResource);
            }

            return calculateModifyBuildingProductionTimeEfficiency;
        }

        /// <summary>
        /// Each entry is the current daily outcome minus the outcome computed with the resource
        /// offset set to the negated int value, which gives the difference that offset makes. For
        /// example, with an outcome of 10 and an offset outcome of 8, the entry is 2.
        /// </summary>
        private List<PCProductionEfficiencyResourcesModel> CalculateModifyModeProductsEfficiencies() {
            List<PCProductionEfficiencyResourcesModel> calculateModifyModeProductsEfficiency = new List<PCProductionEfficiencyResourcesModel>();
            if (ResourceProductionModule == null || ResourceProductionModule.GetPotentialProducts == null ||
                !Model.TargetIDs.Contains(BuildingModeID)) {
                return calculateModifyModeProductsEfficiency;
            }

            int index = Model.TargetIDs.IndexOf(BuildingModeID);
            int productionOffset = Model.IntValues[index];
            foreach (PCResource productionResource in ResourceProductionModule.GetPotentialProducts.ValueByResource.Keys) {
                PCProductionEfficiencyResourcesModel productionEfficiencyResource =
                    new PCProductionEfficiencyResourcesModel {
                        Resource = productionResource,
                        Efficiency = ResourceProductionModule.GetDailyProductionOutcome(productionResource.GetId()) - ResourceProductionModule.GetDailyProductionOutcomeWithResourceOffset(productionResource.GetId(),false, -productionOffset)
                    };

                calculateModifyModeProductsEfficiency.Add(productionEfficiencyResource);
            }

            return calculateModifyModeProductsEfficiency;
        }
    }

}
