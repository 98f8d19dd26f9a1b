using PC.Tokens;
using VM;

namespace PC
{
	/// <summary>A slot of an expedition building: the tokens its expedition brought back.</summary>
	public class PCBuildingFunctionModuleExpeditionHandlerExpeditionSlot : VMSerializableScriptableObject
	{
		public PCTokensController TokensController = new PCTokensController();
	}
}
