using System.Collections.Generic;
using PC.Citizens;

namespace PC
{
	/// <summary>A running function that citizens work at.</summary>
	public abstract class PCBuildingFunctionWithWorkforces : PCBuildingFunctionAbstract
	{
		public List<PCCitizenWorkforce> Workforces = new List<PCCitizenWorkforce>();
	}
}
