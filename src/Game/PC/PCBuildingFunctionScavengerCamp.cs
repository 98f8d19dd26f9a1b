namespace PC
{
	/// <summary>A camp that expeditors set out from: its expedition slot and its local stock.</summary>
	public class PCBuildingFunctionScavengerCamp : PCBuildingFunctionWithWorkforces
	{
		public PCBuildingFunctionModuleExpeditionHandlerExpeditionSlot RelatedExpeditionSlot;
		public PCBuildingFunctionModuleStock StockModule;
	}
}
