using System.Collections.Generic;

namespace PC.Citizens
{
	/// <summary>The city's people and tribes.</summary>
	public class PCCitizenManager : PCManagerWithState<PCCitizenManagerState>
	{
		public List<PCCitizenTribe> GetActiveTribes() => State.GetActiveTribes();
	}
}
