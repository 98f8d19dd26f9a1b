using VM;

namespace PC
{
	/// <summary>A building's electricity: what it gives to its grid now.</summary>
	public class PCBuildingFunctionModuleElectricityService : VMSerializableScriptableObject
	{
		public int ProvidedEnergy;
	}
}
