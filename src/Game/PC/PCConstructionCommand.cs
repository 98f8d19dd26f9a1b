using System.Collections.Generic;
using PC.Buildings;

namespace PC
{
	/// <summary>An order to build on a site, with the deposits that must be cleared first.</summary>
	public class PCConstructionCommand : PCStructureContent
	{
		public List<PCDepositGroup> DepositsToClear = new List<PCDepositGroup>();
	}
}
