/*
 * Exposes one credits entry to the UI: its role, its names, and three style flags, at most one of
 * which is true for the entry's style value.
 */
using System.Collections.Generic;
using VM.MVVM;

public class PCCreditViewModel : MVVMGenericDefaultViewModel<PCCreditsCreditModel>
{
	[MVVMBiding] public List<string> CreditNames => Model.CreditNames;
	[MVVMBiding] public string Role => Model.Role;
	[MVVMBiding] public bool RoleWithNameStyle => Model.Style == ECreditStyle.RoleWithName;
	[MVVMBiding] public bool HeaderWithDescriptionStyle => Model.Style == ECreditStyle.HeaderWithDescription;
	[MVVMBiding] public bool OmegaHeaderWithDescriptionStyle => Model.Style == ECreditStyle.OmegaHeaderWithDescription;
}
