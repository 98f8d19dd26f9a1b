using System;
using PC.Citizens;
using UnityEngine;
using VM;

namespace PC
{
	/// <summary>The work of a long action: the production it runs in.</summary>
	public class PCBuildingFunctionModuleProgressActionHandler : VMSerializableScriptableObject, IPCBuildingFunctionModuleProductionProvider
	{
		[SerializeField] PCBuildingFunctionModuleProductionSubmodule ProductionSubmodule;

		public PCBuildingFunctionModuleProductionSubmodule GetProductionSubmodule() => ProductionSubmodule;

		/// <summary>The same action for a new building, in a copy of its production.</summary>
		public PCBuildingFunctionModuleProgressActionHandler CopyFor(Func<PCCitizenWorkforce, PCCitizenWorkforce> ownWorkforce)
		{
			var copy = CreateInstance<PCBuildingFunctionModuleProgressActionHandler>();
			copy.ProductionSubmodule = ProductionSubmodule ? ProductionSubmodule.CopyFor(ownWorkforce) : null;
			return copy;
		}
	}
}
