using System;
using PC.Citizens;
using VM;

namespace PC
{
	/// <summary>A function running in a building instance.</summary>
	public abstract class PCBuildingFunctionAbstract : VMSerializableScriptableObject
	{
		public PCBuildingFunction Function;
		public PCBuildingInstance BuildingInstance;

		/// <summary>The electricity grid its building draws on; set by the grid.</summary>
		public PCElectricityGrid ElectricityGrid { get; internal set; }

		/// <summary>The service the function needs (electricity) reaches it: the grid it draws on is not short.</summary>
		public bool IsNeededServiceProvided => ElectricityGrid && ElectricityGrid.Balance >= 0;

		/// <summary>The same function for a new building of its kind, running there with modules of its own and the building's own workforces.</summary>
		public virtual PCBuildingFunctionAbstract CopyFor(PCBuildingInstance building, Func<PCCitizenWorkforce, PCCitizenWorkforce> ownWorkforce)
		{
			var copy = (PCBuildingFunctionAbstract)CreateInstance(GetType());
			copy.Function = Function;
			copy.BuildingInstance = building;
			return copy;
		}
	}
}
