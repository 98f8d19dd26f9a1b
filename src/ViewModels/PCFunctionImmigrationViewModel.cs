/*
 * Passes the immigration handler model straight through to view bindings without adding logic.
 */
using PC;
using VM.MVVM;

namespace PC.ViewModels
{
	public class PCFunctionImmigrationViewModel : MVVMGenericDefaultViewModel<PCBuildingFunctionModuleImmigrationHandler>
	{
		[MVVMBiding]
		public PCBuildingFunctionModuleImmigrationHandler Immigration => Model;

	}
}
