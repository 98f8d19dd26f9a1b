/*
 * Exposes a building function's production figures to MVVM bindings: daily material demand, daily
 * output per product split by worker type and extended shift, cycles per day, experience gathered
 * per tribe, and the traits that affect production. Set attaches Refresh to the first workforce of
 * functions that have workforces, so workforce value changes and emergency-shift toggles raise the
 * view-changed event and bound views re-read the properties. Every bound property is recomputed
 * from the current Model on each read and nothing is cached. Most properties branch on the
 * concrete function type of Model and fall back to zero, an empty list or null. OnDisable detaches
 * the workforce handlers again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PC.Buildings;
using PC.Citizens;
using PC.Conditions;
using PC.Extensions;
using PC.Traits;
using UnityEngine;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
    public class PCProductionEfficiencyViewModel :
        MVVMGenericDefaultViewModel<IPCBuildingFunctionModuleProductionProvider>
    {
        /// <summary>
        /// Injected by Zenject; it supplies the day phases, the emergency-shift factor and the tick
        /// constants used by the daily figures.
        /// </summary>
        [Inject] 
        private PCDefaults Defaults;
        
        /// <summary>
        /// Rebinds only when the model changes, but always raises the view-changed event, so bound
        /// properties are re-read even when the same model is set again.
        /// </summary>
        public override void Set(IPCBuildingFunctionModuleProductionProvider model)
        {
            SetModelAndBindToProduction(model);
            
            InvokeEventModelViewChanged();
        }

        /// <summary>
        /// Unbinds the previous model before attaching, so handlers are not left on the old
        /// workforce. Passing null only unbinds and leaves Model null.
        /// </summary>
        private void SetModelAndBindToProduction(IPCBuildingFunctionModuleProductionProvider model)
        {
            //cancel if this model is already bound
            if (model == Model)
                return;
            
            UnbindFromProduction();

            if (model == null)
                return;

            Model = model;
            var buildingFunctionWithWorkforces = Model as PCBuildingFunctionWithWorkforces;
            // Only the first workforce is observed, and both of its events route to Refresh.
            // UnbindFromProduction removes the handlers from the first workforce at that later
            // time, so it must be the same object for the removal to match.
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
        /// This overload takes a workforce parameter so that an event passing the workforce can
        /// reuse the same refresh; the argument is ignored.
        /// </summary>
        private void Refresh(PCCitizenWorkforce a)
        {
            Refresh();
        }

        /// <summary>
        /// Mirrors the binding step: it removes both handlers, then clears Model. It does nothing
        /// when no model is bound.
        /// </summary>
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

        /// <summary>
        /// Potential products of the resource-production module; null when Model is any other
        /// function type.
        /// </summary>
        private PCResourceSet CurrentProducts
        {
            get
            {
                var resourceProduction = Model as PCBuildingFunctionResourceProduction;
                return resourceProduction == null ? null : resourceProduction.GetResourceProductionModule().GetPotentialProducts;
            }
        }

        private bool HasProduction => Model.GetProductionSubmodule().ProductionCycle;

        //Used for production button - MVVM
        [MVVMBiding]
        public PCBuildingFunctionModuleProductionSubmodule ProductionSubmodule => Model.GetProductionSubmodule();

        /// <summary>
        /// Localized text chosen by HasProduction: the no-cycle description when the submodule's
        /// ProductionCycle is false, otherwise the cycle description.
        /// </summary>
        [MVVMBiding]
        public string ElectricityTooltipDescription
        {
            get
            {
                return !HasProduction
                    ? LocalizationStaticKeys.BUILDINGPANEL_ElectricityProductionNoCycleDescription.GetTranslationFromId()
                    : LocalizationStaticKeys.BUILDINGPANEL_ElectricityProductionCycleDescription.GetTranslationFromId();
            }
        }

        [MVVMBiding] 
        public PCResourceSet CurrentMaterials => ProductionSubmodule.GetMaterials;

        /// <summary>
        /// Builds the whole usage list only to test whether it has any entry.
        /// </summary>
        [MVVMBiding] 
        public bool DailyUsageResourcesAvailable => DailyUsageResources.Any();

        [MVVMBiding]
        public List<PCProductionEfficiencyResourcesModel> DailyUsageResources
        {
            get
            {
                // One entry per material. The demand comes from the resource-production module
                // when Model is a resource-production function. Otherwise it comes from an
                // electricity generator, given the base ticks per cycle and per production tick.
                // Otherwise it is 0.
                var outputList = new List<PCProductionEfficiencyResourcesModel>();

                foreach (var resource in CurrentMaterials.ValueByResource.Keys)
                {
                    outputList.Add(new PCProductionEfficiencyResourcesModel
                    {
                        Resource = resource,
                        Efficiency = Model as PCBuildingFunctionResourceProduction == null ? Model as PCBuildingFunctionElectricityGenerator == null ? 0f : (Model as PCBuildingFunctionElectricityGenerator).GetDailyProductionDemandForResource(resource.GetId(), Defaults.Data.BaseTicksPerCycle, Defaults.BaseTicksPerProductionTick) : (Model as PCBuildingFunctionResourceProduction).GetResourceProductionModule().GetDailyProductionDemandForResource(resource.GetId())
                    });
                }

                return outputList;
            }
        }

        [MVVMBiding] 
        public bool DailyProductResourcesAvailable => DailyProductResources.Any();

        [MVVMBiding]
        public List<PCProductionEfficiencyResourcesModel> DailyProductResources
        {
            get
            {
                var outputList = new List<PCProductionEfficiencyResourcesModel>();

                // Returns an empty list when CurrentProducts does not test true, so there is no
                // product to list.
                if (!CurrentProducts)
                    return outputList;
                
                foreach (var resource in CurrentProducts.ValueByResource.Keys)
                {
					var functionEFficiency = Model as PCBuildingFunctionResourceProduction;
					float efficiency = 0f;

					// With the emergency shift on, the normal daily outcome gets the outcome of
					// extra ticks added: Item2 of Phases[2] times EmergencyShiftTicks, truncated.
					// For example, 8 with a factor of 0.5 adds the outcome of 4 ticks. Other
					// function types report 0.
					if (functionEFficiency != null)
						efficiency = (functionEFficiency.GetProductionSubmodule().GetWorkforce().IsEmergencyShiftEnabled) ? functionEFficiency.GetResourceProductionModule().GetDailyProductionOutcome(resource.GetId()) + functionEFficiency.GetResourceProductionModule().GetDailyProductionOutcomeForSpecificWorkTimeLength(resource.GetId(), (int)(Defaults.Data.Phases[2].Item2 * Defaults.Data.EmergencyShiftTicks)) : functionEFficiency.GetResourceProductionModule().GetDailyProductionOutcome(resource.GetId());

                    outputList.Add(new PCProductionEfficiencyResourcesModel
                    {
                        Resource = resource,
                        Efficiency = efficiency
                    });
                }

                return outputList;
            }
        }
		
		/// <summary>
		/// Signed daily effect of a production-time trait on this building mode. It is zero unless
		/// Model is a resource-production function and the trait targets the active mode's ID. For
		/// the trait's float f at that target index it returns outcome * |f| / (1 + f); for f =
		/// -0.2 that is outcome * 0.2 / 0.8, a quarter of the outcome. Traits with Bad affection
		/// get the value negated.
		/// </summary>
		private float CalculateModifyBuildingProductionTimeEfficiency(PCTraitInstance trait, PCResource resource)
										{
											var production = Model as PCBuildingFunctionResourceProduction;

											if (production == null)
												return 0;

											string targetID = production.BuildingInstance.ActiveFunction.Function.RelatedBuildingMode.Asset.Data.ID;
											if (!trait.TargetIDs.Contains(targetID))
												return 0;

											int index = trait.TargetIDs.IndexOf(targetID);
											float value = Mathf.Abs(trait.FloatValues[index]);
											float ticksToProduce = (1 + trait.FloatValues[index]);

											float efficicency = production.GetResourceProductionModule().GetDailyProductionOutcome(resource.GetId()) * value / ticksToProduce;

											if (trait.Trait.Asset.Data.Affection == PCDataTraitsTuple.EAffection.Bad)
												return efficicency * -1;

											return efficicency;
										}

										/// <summary>
										/// Same target lookup as above, but uses the trait's int
										/// value n: outcome * |n| divided by the potential amount
										/// of that product. With an outcome of 6, n = 2 and an
										/// amount of 3 it returns 4. The result is negated for Bad
										/// traits.
										/// </summary>
										private float CalculateModifyModeProductsEfficiencies(PCTraitInstance trait, PCResource resource)
										{
											var production = Model as PCBuildingFunctionResourceProduction;

											if (production == null)
												return 0;

											string targetID = production.BuildingInstance.ActiveFunction.Function.RelatedBuildingMode.Asset.Data.ID;
											if (!trait.TargetIDs.Contains(targetID))
												return 0;

											int index = trait.TargetIDs.IndexOf(targetID);
											int value = Mathf.Abs(trait.IntValues[index]);


											float efficiency = (production.GetResourceProductionModule().GetDailyProductionOutcome(resource.GetId()) * value) / ResourceProduction.GetResourceProductionModule().GetPotentialProductsAmount(resource.GetId());


											if (trait.Trait.Asset.Data.Affection == PCDataTraitsTuple.EAffection.Bad)
												return efficiency * -1;

											return efficiency;
										}
		
										/// <summary>
										/// Per product, the outcome the module reports for a single
										/// unskilled worker.
										/// </summary>
										[MVVMBiding]
										public List<PCProductionEfficiencyResourcesModel> DailyProductResourcesForSingleUnskilledWorker
										{
											get
											{
												var outputList = new List<PCProductionEfficiencyResourcesModel>();

												if (!CurrentProducts)
													return outputList;

												foreach (var resource in CurrentProducts.ValueByResource.Keys)
												{
													outputList.Add(new PCProductionEfficiencyResourcesModel
													{
														Resource = resource,
														Efficiency = (Model as PCBuildingFunctionResourceProduction)?.GetResourceProductionModule().GetDailyProductionOutcomeForSingleUnskilledWorker(resource.GetId()) ?? 0
													});
												}

												return outputList;
											}
										}

										/// <summary>
										/// Cycles per day, taken from the first product only: its
										/// daily outcome divided by its potential products amount.
										/// For example, 12 divided by 4 gives 3, which
										/// DailyCyclesString shows as "3.00". Returns 0 when there
										/// are no products or Model is not a resource-production
										/// function.
										/// </summary>
										private float DailyCycles
										{
											get
											{
												if (DailyProductResources.IsNullOrEmpty() || !(Model as PCBuildingFunctionResourceProduction))
													return 0;

												var product = DailyProductResources.FirstOrDefault();
												return product.Efficiency / ((Model as PCBuildingFunctionResourceProduction).GetResourceProductionModule().GetPotentialProductsAmount(product.Resource.Asset.Data.ID));
											}
										}

										[MVVMBiding]
										public string DailyCyclesString => DailyCycles.ToString("F2");

										[MVVMBiding]
										public string UnskilledWorkerEfficiencyIncreaseString
										{
											get
											{
												// Two decimal places; "0" when Model is not a
												// resource-production function.
												return (Model as PCBuildingFunctionResourceProduction)?.GetResourceProductionModule().GetDailyEfficiencyForSingleUnskilledWorker().ToString("F2") ?? "0";
											}
										}

										/// <summary>
										/// Same per-product shape as the single-worker list, but
										/// uses the module's figure for all unskilled workers; the
										/// skilled list below does the same for skilled workers.
										/// </summary>
										[MVVMBiding]
										public List<PCProductionEfficiencyResourcesModel> DailyProductResourcesForUnskilledWorkers
										{
											get
											{
												var outputList = new List<PCProductionEfficiencyResourcesModel>();

												if (!CurrentProducts)
													return outputList;

												foreach (var resource in CurrentProducts.ValueByResource.Keys)
												{
													outputList.Add(new PCProductionEfficiencyResourcesModel
													{
														Resource = resource,
														Efficiency = (Model as PCBuildingFunctionResourceProduction)?.GetResourceProductionModule().GetDailyProductionOutcomeForUnskilledWorkers(resource.GetId()) ?? 0
													});
												}

												return outputList;
											}
										}

										[MVVMBiding]
										public List<PCProductionEfficiencyResourcesModel> DailyProductResourcesForSkilledWorkers
										{
											get
											{
												var outputList = new List<PCProductionEfficiencyResourcesModel>();

												if (!CurrentProducts)
													return outputList;

												foreach (var resource in CurrentProducts.ValueByResource.Keys)
												{
													outputList.Add(new PCProductionEfficiencyResourcesModel
													{
														Resource = resource,
														Efficiency = (Model as PCBuildingFunctionResourceProduction)?.GetResourceProductionModule().GetDailyProductionOutcomeForSkilledWorkers(resource.GetId()) ?? 0
													});
												}

												return outputList;
											}
										}

										/// <summary>
										/// Experience pool gathered when a production cycle
										/// finishes, truncated to int; 0 for functions that do not
										/// gather experience.
										/// </summary>
										[MVVMBiding]
	    public int ExperienceGatheredOnCycleFinish
										{
											get
											{
												var experience = (Model as PCBuildingFunctionExperienceGathering);

												if (experience != null)
													return (int)experience.GetExperienceGatheringHandlerModule()
														.GetExperiencePoolGatheredOnFinishedProductionCycle();

												return 0;
											}
										}

										[MVVMBiding]
										public string ExperienceGatheredOnCycleFinishString
										{
											get
											{
												// Always prefixed with a plus sign, so 12 becomes
												// "+12".
												return string.Format("+{0}", ExperienceGatheredOnCycleFinish.ToString());
											}
										}

										[MVVMBiding]
										public Dictionary<PCCitizenTribe, int> TribeToGatheredExperienceDictionary
										{
											get
											{
												// One entry per tribe among the handler's working
												// citizens, holding that tribe's cycle-end
												// experience truncated to int. Tribes with no
												// working citizen get no entry, and functions that
												// do not gather experience yield an empty
												// dictionary.
												var dict = new Dictionary<PCCitizenTribe, int>();

												var model = Model as PCBuildingFunctionExperienceGathering;
												if (model != null)
												{
													PCBuildingFunctionModuleExperienceGatheringHandler experienceHandler = model.GetExperienceGatheringHandlerModule();

													foreach (var group in experienceHandler.Workforce.WorkingCitizens.GroupBy(c => c.Tribe))
													{
														int value = (int)experienceHandler
															.GetExperienceGatheredByTribeOnFinishedProductionCycle(group.Key);

														if (!dict.ContainsKey(group.Key))
															dict.Add(group.Key, value);
													}

												}
												return dict;
											}
										}

		/// <summary>
		/// Only the extra output of the emergency shift, using the same extra tick count as
		/// DailyProductResources. Each product gets 0 when the shift is off.
		/// </summary>
		[MVVMBiding]
		public List<PCProductionEfficiencyResourcesModel> DailyProductResourcesForExtendedShift {
			get {
				List<PCProductionEfficiencyResourcesModel> outputList = new List<PCProductionEfficiencyResourcesModel>();

				if (!CurrentProducts) {
					return outputList;
				}

				foreach (PCResource current in this.CurrentProducts.ValueByResource.Keys) {
					outputList.Add(new PCProductionEfficiencyResourcesModel {
						Resource = current,
						Efficiency = (Model as PCBuildingFunctionResourceProduction) != null ? ((Model as PCBuildingFunctionResourceProduction).GetProductionSubmodule().GetWorkforce().IsEmergencyShiftEnabled ? (Model as PCBuildingFunctionResourceProduction).GetResourceProductionModule().GetDailyProductionOutcomeForSpecificWorkTimeLength(current.GetId(), (int)(Defaults.Data.Phases[2].Item2 * Defaults.Data.EmergencyShiftTicks)) : 0f) : 0f
					});
				}

				return outputList;
			}
		}

		[MVVMBiding]
		public List<PCTraitInstance> AffectingTraits
		{
			get 
			{
				// Production-affecting traits from the related building mode's traits manager,
				// excluding extended-shift production-time traits. Null when there is no manager
				// or Model is not a resource-production function.
				var modeAffetingTraits = (Model as PCBuildingFunctionResourceProduction)?.Function.RelatedBuildingMode.ModeTraitsManager;
				return !modeAffetingTraits ? null : modeAffetingTraits.GetTraitsAffectingProduction().Where(t => t.FunctionalType != PCDataTraitsTuple.EFunctionalType.ProductionTraitExtendedShiftResourceProductionTime).ToList();
				 
			}
		}

		/// <summary>
		/// False for both a null and an empty trait list.
		/// </summary>
		[MVVMBiding]
		public bool IsAffectedByTraits => !AffectingTraits.IsNullOrEmpty();

		[MVVMBiding]
		public PCBuildingFunctionResourceProduction ResourceProduction
		{
			get { return Model as PCBuildingFunctionResourceProduction; }
		}
		[MVVMBiding]
		public PCBuildingFunctionModuleResourceProduction ResourceProductionModule
		{
			// Null when Model is not a resource-production function.
			get { return ResourceProduction ? ResourceProduction.GetResourceProductionModule() : null; }
		}
		

        /// <summary>
        /// Unity disable callback: detaches the workforce handlers so a disabled view is not
        /// refreshed, and leaves Model null so the next Set binds afresh.
        /// </summary>
        private void OnDisable()
        {
            UnbindFromProduction();
            Model = null;
        }
    }
}
