/*
 * Plain data for one credits entry: a role, a display style and the names listed under it.
 */
using System.Collections.Generic;

public class PCCreditsCreditModel
{
	public string Role;
	public ECreditStyle Style;
	public List<string> CreditNames = new List<string>();
}
