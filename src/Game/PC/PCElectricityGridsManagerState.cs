using System;
using System.Collections.Generic;

namespace PC
{
	/// <summary>The electricity grids manager's state: the grids.</summary>
	[Serializable]
	public class PCElectricityGridsManagerState
	{
		public List<PCElectricityGrid> ElectricityGrids = new List<PCElectricityGrid>();
	}
}
