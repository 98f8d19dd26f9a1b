using System;
using System.Collections.Generic;
using System.Linq;
using VM;

namespace PC
{
	/// <summary>An electricity grid: the generators feeding it and the buildings drawing on it; tells when it is reckoned anew.</summary>
	public class PCElectricityGrid : VMSerializableScriptableObject
	{
		public List<PCBuildingFunctionModuleElectricityService> Generators = new List<PCBuildingFunctionModuleElectricityService>();
		/// <summary>The buildings that take the grid's electricity.</summary>
		public List<PCBuildingInstance> EnergyDistribution = new List<PCBuildingInstance>();

		public event Action EventGridRecalculated;

		/// <summary>What its generators give.</summary>
		public int CalculateTotalEnergy => Generators.Sum(generator => generator ? generator.ProvidedEnergy : 0);
	}
}
