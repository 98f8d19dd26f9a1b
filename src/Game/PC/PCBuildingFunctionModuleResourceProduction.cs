using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VM;

namespace PC
{
	/// <summary>
	/// What a production makes each cycle, how many cycles it runs a day and how well, and the deposits
	/// in its range that it draws on.
	/// </summary>
	public class PCBuildingFunctionModuleResourceProduction : VMSerializableScriptableObject
	{
		[SerializeField] PCResourceSet Products;
		[SerializeField] float CyclesPerDay = 1f;
		[SerializeField] float DailyEfficiency = 1f;
		public Dictionary<PCStructureInstance, PCResourceDepositInstance> DepositsInRange;

		public PCResourceSet GetPotentialProducts => Products;

		/// <summary>What one cycle makes of the resource.</summary>
		public int GetPotentialProductsAmount(string resourceId) =>
			Products.ValueByResource.Where(product => product.Key.GetId() == resourceId).Sum(product => product.Value);

		public float GetDailyEfficiency() => DailyEfficiency;

		public float GetCyclesPerDay() => CyclesPerDay;
	}
}
