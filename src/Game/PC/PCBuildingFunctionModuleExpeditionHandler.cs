using VM;

namespace PC
{
	/// <summary>The part of a building's function that sends expeditions out.</summary>
	public class PCBuildingFunctionModuleExpeditionHandler : VMSerializableScriptableObject
	{
		public PCBuildingFunctionAbstract RootFunction;
	}
}
