using System.Collections.Generic;

namespace PC
{
	/// <summary>The city's electricity grids.</summary>
	public class PCElectricityGridsManager : PCManagerWithState<PCElectricityGridsManagerState>
	{
		public List<PCElectricityGrid> ElectricityGrids => State.ElectricityGrids;
	}
}
