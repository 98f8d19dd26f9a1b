using System.Collections.Generic;
using UnityEngine;
using VM;

namespace PC
{
	/// <summary>
	/// A function a building can run (a mode): its kind and mode asset, its text, what a cycle makes
	/// (above 0) and uses (0 or below), its places for residents and guests, and the needs it fulfils.
	/// </summary>
	public class PCBuildingFunction : VMAsset
	{
		public PCDataBuildingsModesTuple.EFunctionType Type;
		public PCBuildingModeInstance RelatedBuildingMode;
		public string FunctionNameKey;
		public string FunctionDescriptionKey;
		public PCResourceSet Resources;
		/// <summary>How many residents it houses.</summary>
		public int Capacity;
		/// <summary>How many guests it serves at once.</summary>
		public int UsageSlots;
		/// <summary>The activities (id, amount) that the function fulfils.</summary>
		public List<(string, int)> NeedFulfillment = new List<(string, int)>();

		public int GetWorkforceSlots() => RelatedBuildingMode ? RelatedBuildingMode.Data.FunctionWorkforceSlots : 0;

		public int GetProductionPoints() => RelatedBuildingMode ? RelatedBuildingMode.Data.FunctionProductionPoints : 0;
	}
}
