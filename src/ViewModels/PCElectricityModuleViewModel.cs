using System;
using System.Linq;
using System.Text;
using PC.Extensions;
using UnityEngine;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
	/// <summary>
	/// The ViewModel used by the electricity building module in the technical properties tab.
	/// </summary>
	public class PCElectricityModuleViewModel : MVVMGenericDefaultViewModel<IStructureDetailsProvider>
	{
		[Inject] private PCElectricityGridsManager ElectricityGridsManager;

		/// The building reference.
		[MVVMBiding] public PCBuildingInstance BuildingInstance => Model?.ProvideBuildingInstance;

		/// The structure reference.
		[MVVMBiding] public PCStructureInstance StructureInstance => Model?.ProvideStructureInstance;

		/// The electricity production function of the building. Can be null.
		[MVVMBiding] public IPCBuildingFunctionModuleProductionProvider ElectricityProductionFunction => IsPowerGeneratorBuilding ? BuildingInstance.GetFunctionInstanceByType<PCBuildingFunctionElectricityGenerator>() : null;

		/// If the building is a generator that only extends grids instead of producing power.
		[MVVMBiding]
		public bool IsPowerExtenderBuilding => IsPowerGeneratorBuilding && !(PowerModifier > 0);
		
		/// If the power production production module should be shown
		[MVVMBiding]
		public bool ShowPowerProductionModule => !IsPowerExtenderBuilding;

		/// If the building has the power generator function.
		[MVVMBiding]
		public bool IsPowerGeneratorBuilding => BuildingInstance && BuildingInstance.ActiveFunction.Function.Type == PCDataBuildingsModesTuple.EFunctionType.PowerGenerator;

		/// If the building function needs electricity as a service.
		[MVVMBiding]
		public bool IsPowerUsageTypeBuilding => BuildingInstance && BuildingInstance.ActiveFunction.Function.RelatedBuildingMode.Asset.Data.FunctionServiceNeeded == "Electricity";

		/// How much energy the building consumes or generates.
		[MVVMBiding] public int PowerModifier => !BuildingInstance ? 0 : BuildingInstance.ActiveFunction.Function.RelatedBuildingMode.Asset.Data.Energy;

		/// The power left in the grid.
		[MVVMBiding]
		public int PowerInGrid
		{
			get
			{
				// Grid total comes first, then the sum of the Energy values of every building in
				// the grid's distribution is added to it. For example, a total of 50 with entries
				// of -20 and -10 gives 20.
				int currentBuildingModifier = TotalGridEnergy;
				// Null entries in EnergyDistribution count as 0. With no grid the whole sum is 0.
				int allBuildingModifiersInGrid = ElectricityGrid ? ElectricityGrid.EnergyDistribution.Sum(g => g ? g.ActiveFunction.Function.RelatedBuildingMode.Asset.Data.Energy : 0) : 0;
				
				return  currentBuildingModifier + allBuildingModifiersInGrid;
			}
		}
		
		/// The remanining power available in the grid to display.
		[MVVMBiding] public string PowerInGridString => "(" + PowerInGrid + ")";
		
		public override void Set(IStructureDetailsProvider model)
		{
			base.Set(model);
			// Only subscribes when a grid is found at Set time. A building that joins a grid later
			// gets no recalculation refresh until Set runs again.
			if (Model != null && ElectricityGrid)
			{
				// Removing before adding keeps repeated Set calls from stacking duplicate handlers
				// on the same grid.
				ElectricityGrid.EventGridRecalculated -= Refresh;
				ElectricityGrid.EventGridRecalculated += Refresh;
			}
		}

		/// While the grid is recalculated the building consumption is set to 0. Give it a moment to get the actual information before refreshing the UI.
		private void Refresh()
		{
			// Uses unscaled time so the refresh still fires when the game is paused or sped up.
			LeanTween.delayedCall(0.1f, InvokeEventModelViewChanged).setIgnoreTimeScale(true);
		}
		
		
		/// The electricity grid is attached if the building is a generator and it can extend it, or not if it's a consumer and it's connected in the active electricity grid. 
		private PCElectricityGrid ElectricityGrid
		{
			get
			{
				// Stays null when a consumer lies in no generator's full range.
				PCElectricityGrid result = null;

				// Just an early exit to avoid a lot of searching in case if there aren't any grids so the player can actually build generators.
				if (ElectricityGridsManager.ElectricityGrids.IsNullOrEmpty()) return null;
				
				
				// Extracts the grid from a generator service or from the list of generators.
				if (IsPowerGeneratorBuilding)
				{
					// A generator takes its grid from its own electricity service. A generator
					// without a service has no grid.
					PCBuildingFunctionModuleElectricityService genService = BuildingInstance.GetFunctionInstanceByType<PCBuildingFunctionElectricityGenerator>().ElectricityService;
					result = genService ? genService.ElectricityGrid : null;
				} 
				else 
				{
					// For a consumer, every grid is scanned and every generator in it is checked.
					// When ranges of several grids cover the structure, the last matching grid
					// wins. This runs on every access, so each bound property that reads it
					// repeats the search.
					foreach (PCElectricityGrid grid in ElectricityGridsManager.ElectricityGrids)
					{
						foreach (PCBuildingFunctionModuleElectricityService generator in grid.Generators)
						{
							if (generator && generator.GetRange().GetStructureInstancesInFullRange().Contains(StructureInstance))
							{
								result = grid;
							}
						}
					}
				}

				return result;
			}
		}

		/// <summary>
		/// Zero when no grid is attached, so the tooltip shows 0 rather than failing.
		/// </summary>
		private int TotalGridEnergy => !ElectricityGrid ? 0 : ElectricityGrid.CalculateTotalEnergy;

		/// If the building has some electricity or not.
		[MVVMBiding]
		public bool IsElectricityFunctional
		{
			get
			{
				// Dereferences BuildingInstance directly. Unlike the other properties, this one
				// needs a model to be set.
				PCBuildingFunctionElectricityGenerator function = BuildingInstance.GetFunctionInstanceByType<PCBuildingFunctionElectricityGenerator>();
				
				// Electricity generators have more energy then they require.
				if (function && function.ElectricityService && function.ElectricityService.ProvidedEnergy > 0)
					return true;
				
				// Those buildings which only extend other functions.
				if (IsPowerExtenderBuilding)
					return function && function.ElectricityService && function.ElectricityService.ElectricityGrid && function.ElectricityService.ElectricityGrid.CalculateTotalEnergy >= 0;

				// The power comsuming buildings need to be under a valid grid to be working.
				if (PowerModifier < 0 && BuildingInstance.ActiveFunction.IsNeededServiceProvided)
					return true;

				// Producers with no output and buildings with zero energy fall through to here.
				return false;
			}
		}

		/// The expanded text displayed for the electricity module building
		[MVVMBiding]
		public string PowerGridInformationLabel
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				// TextMeshPro rich text, with the electricity sprite tinted to match the label
				// color.
				sb.Append("( <color=#BDBFB1><sprite name=\"IconElectricity\" color=#BDBFB1></color> ");
				sb.Append(PowerInGrid);
				sb.Append(")");
				
				
				return sb.ToString();
			}
		}
		
		/// The tooltip text displayed for the electricity module building
		[MVVMBiding]
		public string PowerGridTooltip
		{
			get
			{
				// A negative Energy value means the building consumes power. Zero or above is
				// treated as a generator in the tooltip text.
				bool isPowerConsumer = PowerModifier < 0;
				
				StringBuilder sb = new StringBuilder();
				sb.Append(isPowerConsumer ? LocalizationStaticKeys.BUILDINGPANEL_Electricity_NeedDescription.GetTranslationFromId() : LocalizationStaticKeys.BUILDINGPANEL_Electricity_GeneratesDescription.GetTranslationFromId());
				sb.Append(Environment.NewLine);
				sb.Append(Environment.NewLine);

				sb.Append(isPowerConsumer ? LocalizationStaticKeys.BUILDINGPANEL_Electricity_NeedLabel.GetTranslationFromId() : LocalizationStaticKeys.BUILDINGPANEL_Electricity_GeneratesLabel.GetTranslationFromId());
				sb.Append(PowerModifier);
				
				sb.Append(Environment.NewLine);
				sb.Append(LocalizationStaticKeys.BUILDINGPANEL_Electricity_PowerInGrid.GetTranslationFromId());
				sb.Append(TotalGridEnergy);

				
				sb.Append(Environment.NewLine);
				sb.Append(LocalizationStaticKeys.BUILDINGPANEL_Electricity_PowerLeftInGrid.GetTranslationFromId());
				sb.Append(PowerInGrid);
				
				sb.Append(Environment.NewLine);
				sb.Append(Environment.NewLine);
				if (IsElectricityFunctional)
				{
					sb.Append(LocalizationStaticKeys.BUILDINGPANEL_Electricity_BuildingFunctional.GetTranslationFromId());
				} 
				else if (isPowerConsumer)
				{
					sb.Append(LocalizationStaticKeys.BUILDINGPANEL_Electricity_ProvidePower.GetTranslationFromId());
				} 
				else
				{
					// A non-consuming building that is not functional is told to get materials,
					// not power.
					sb.Append(LocalizationStaticKeys.BUILDINGPANEL_Electricity_ProvideMaterials.GetTranslationFromId());
				}
				
				return sb.ToString();
			}
		}
		
		/// The value displayed for the electricity label in the expanded view of the module.
		[MVVMBiding]
		public string PowerConsumptionInformationLabel => PowerModifier.ToString();
		
		/// The value displayed for the electricity label in the expanded view of the module.
		[MVVMBiding] public string PowerConsumptionInformationLabelWithSign => PowerModifier > 0 ? $"+{PowerModifier}" : PowerModifier.ToString();

		/// The color if the building is consuming or generating electricity
		[MVVMBiding] 
		public Color PowerConsumptionInformationLabelColor => PowerModifier < 0 ? new Color(0.9960785f, 0.3294118f, 0.2901961f, 1f) : new Color(0.1647059f, 0.7176471f, 0.4431373f, 1f);

		/// <summary>
		/// Null when the building is not a generator, because ElectricityProductionFunction is
		/// then null.
		/// </summary>
		[MVVMBiding]
		public PCBuildingFunctionModuleProductionSubmodule ProductionSubmodule
		{
			get
			{
				return ElectricityProductionFunction?.GetProductionSubmodule();
			}
		}

		/// <summary>
		/// During reload or quit the grid and manager may already be torn down, so unsubscribing is
		/// skipped.
		/// </summary>
		private void OnDisable()
		{
			if (PCGameController.gameReloadingOrQuitting) return;
			// The grid is looked up again here. If the building changed grids since Set, the
			// original handler stays attached.
			if (ElectricityGrid) ElectricityGrid.EventGridRecalculated -= Refresh;
		}
	}
}
