/*
 * Passes the whole list of credits entries through to the UI binding unchanged.
 */
using System.Collections.Generic;
using VM.MVVM;

public class PCCreditsViewModel : MVVMGenericDefaultViewModel<List<PCCreditsCreditModel>>
{
	[MVVMBiding] public List<PCCreditsCreditModel> CreditsList => Model;
}
