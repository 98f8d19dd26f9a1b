using System.Collections.Generic;
using VM;

namespace PC
{
	/// <summary>A function a building can run (a mode): its kind, its mode asset and the needs it fulfils.</summary>
	public class PCBuildingFunction : VMAsset
	{
		public PCDataBuildingsModesTuple.EFunctionType Type;
		public PCBuildingMode RelatedBuildingMode;
		/// <summary>The activities (id, amount) that the function fulfils.</summary>
		public List<(string, int)> NeedFulfillment = new List<(string, int)>();
	}
}
