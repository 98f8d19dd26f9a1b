/*
 * Copying a function for a new building maps each of its workforces through the caller's
 * ownWorkforce, so the copy holds what that returns, not the original workforces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PC.Citizens;

namespace PC
{
	/// <summary>A running function that citizens work at.</summary>
	public abstract class PCBuildingFunctionWithWorkforces : PCBuildingFunctionAbstract
	{
		public List<PCCitizenWorkforce> Workforces = new List<PCCitizenWorkforce>();

		public override PCBuildingFunctionAbstract CopyFor(PCBuildingInstance building, Func<PCCitizenWorkforce, PCCitizenWorkforce> ownWorkforce)
		{
			var copy = (PCBuildingFunctionWithWorkforces)base.CopyFor(building, ownWorkforce);
			// Select keeps the order, so the first workforce, the one the building's primary
			// workforce and the production reckoning read, stays first.
			copy.Workforces = Workforces.Select(ownWorkforce).ToList();
			return copy;
		}
	}
}
