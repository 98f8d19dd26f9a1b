using System;

namespace PC
{
	/// <summary>A function's filter of the tribes it lets in.</summary>
	[Serializable]
	public class PCBuildingCitizenTribeFilterHandler
	{
		public PCCitizenTribeFilter CitizenTribeFilter = new PCCitizenTribeFilter();
	}
}
