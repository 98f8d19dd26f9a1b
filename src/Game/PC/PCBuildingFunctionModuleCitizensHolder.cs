using System.Collections.Generic;
using VM;

namespace PC
{
	/// <summary>The citizens living in a building.</summary>
	public class PCBuildingFunctionModuleCitizensHolder : VMSerializableScriptableObject
	{
		public List<PCCitizen> AccommodatedCitizens = new List<PCCitizen>();
	}
}
