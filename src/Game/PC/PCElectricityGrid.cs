using System;
using System.Collections.Generic;
using System.Linq;
using VM;

namespace PC
{
	/// <summary>
	/// An electricity grid: the generators feeding it and the buildings drawing on it, and its balance, reckoned anew
	/// each game tick (its manager's) and when loaded; its buildings have power while the balance is not negative.
	/// </summary>
	public class PCElectricityGrid : VMSerializableScriptableObject
	{
		public List<PCBuildingFunctionModuleElectricityService> Generators = new List<PCBuildingFunctionModuleElectricityService>();
		/// <summary>The buildings that take the grid's electricity.</summary>
		public List<PCBuildingInstance> EnergyDistribution = new List<PCBuildingInstance>();

		public event Action EventGridRecalculated;

		/// <summary>What its generators give.</summary>
		public int CalculateTotalEnergy => Generators.Sum(generator => generator ? generator.ProvidedEnergy : 0);

		/// <summary>What its generators give less what its buildings use, as last reckoned.</summary>
		public int Balance { get; private set; }

		void OnEnable() => Recalculate();

		/// <summary>Reckons the balance anew (also when a building on it changes): its buildings' functions draw on it; tells.</summary>
		public void Recalculate()
		{
			var functions = EnergyDistribution.Where(building => building && building.ActiveFunction).Select(building => building.ActiveFunction).ToList();
			Balance = CalculateTotalEnergy + functions.Sum(function => function.Function.RelatedBuildingMode.Asset.Data.Energy);
			functions.ForEach(function => function.ElectricityGrid = this);
			EventGridRecalculated?.Invoke();
		}
	}
}
