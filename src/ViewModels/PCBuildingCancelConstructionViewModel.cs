/*
 * Picks localization keys for the cancel button's tooltip based on which kind of construction
 * command is bound. The command is classified as deconstruction, upgrade, construction from
 * scratch or downgrade. Upgrade and downgrade both use an upgrade construction command and are
 * told apart by whether the production cycle is reverted.
 */
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
	public class PCBuildingCancelConstructionViewModel : MVVMGenericDefaultViewModel<IConstructionProductionCycleProvider>
	{
		/// <summary>
		/// True when the model is a deconstruction command.
		/// </summary>
		private bool IsDuringDeconstruction => Model as PCDeconstructionProductionCycleCommand;
		/// <summary>
		/// A construction command that is not an upgrade.
		/// </summary>
		private bool IsDuringConstructionFromScratch {
			get
			{
				var command = Model as PCConstructionProductionCycleCommand;
				if ( !command ) return false;
				if ( command.IsUpgradeCommand ) return false;
				return command;
			}
		}
		/// <summary>
		/// An upgrade command whose cycle is not reverted.
		/// </summary>
		private bool IsDuringConstructionFromUpgrade {
			get
			{
				var command = Model as PCConstructionProductionCycleCommand;
				if ( command && command.IsUpgradeCommand && !command.GetProductionCycle().IsReverted )
					return true;
				return false;
			}
		}
		/// <summary>
		/// An upgrade command whose cycle is reverted, meaning the upgrade is being rolled back.
		/// </summary>
		private bool IsDuringDowngrade {
			get
			{
				var command = Model as PCConstructionProductionCycleCommand;
				if ( command && command.IsUpgradeCommand && command.GetProductionCycle().IsReverted )
					return true;
				return false;
			}
		}

		public PCBuildingCancelConstructionViewModel()
		{
		}

		[MVVMBiding]
		public string CancelConstructionTooltipHeader {
			// Checks the states in a fixed order: deconstruction, upgrade, construction from
			// scratch, then downgrade. If none match, it falls back to the literal "Cancel".
			get {
				if ( IsDuringDeconstruction ) return LocalizationStaticKeys.BUILDINGPANEL_Building_CancelDeconstruction_Button;
				if ( IsDuringConstructionFromUpgrade ) return LocalizationStaticKeys.BUILDINGPANEL_Building_CancelUpgrade_Button;
				if ( IsDuringConstructionFromScratch ) return LocalizationStaticKeys.BUILDINGPANEL_Building_CancelConstruction_Button;
				if ( IsDuringDowngrade ) return LocalizationStaticKeys.BUILDINGPANEL_Building_CancelDowngrade_Button;
				return "Cancel";
			}
		}

		[MVVMBiding]
		public string CancelConstructionTooltipDescription {
			// Uses the same priority order as the header. If none match, it returns an empty
			// description.
			get {
				if ( IsDuringDeconstruction ) return LocalizationStaticKeys.BUILDINGPANEL_Construction_CancelDeconstructionButtonDescription;
				if ( IsDuringConstructionFromUpgrade ) return LocalizationStaticKeys.BUILDINGPANEL_Construction_CancelUpgradeButtonDescription;
				if ( IsDuringConstructionFromScratch ) return LocalizationStaticKeys.BUILDINGPANEL_Construction_CancelButtonDescription;
				if ( IsDuringDowngrade ) return LocalizationStaticKeys.BUILDINGPANEL_Construction_CancelDowngradeButtonDescription;
				return "";
			}
		}
	}
}
