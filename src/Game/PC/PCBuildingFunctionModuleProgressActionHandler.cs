using UnityEngine;
using VM;

namespace PC
{
	/// <summary>The work of a long action: the production it runs in.</summary>
	public class PCBuildingFunctionModuleProgressActionHandler : VMSerializableScriptableObject, IPCBuildingFunctionModuleProductionProvider
	{
		[SerializeField] PCBuildingFunctionModuleProductionSubmodule ProductionSubmodule;

		public PCBuildingFunctionModuleProductionSubmodule GetProductionSubmodule() => ProductionSubmodule;
	}
}
