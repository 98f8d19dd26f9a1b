namespace PC
{
	/// <summary>The radio tower: it calls new citizens in, transmits and sends expeditions.</summary>
	public class PCBuildingFunctionCitizenImmigration : PCBuildingFunctionWithWorkforces, IPCBuildingFunctionModuleImmigrationHandlerProvider
	{
		public PCBuildingFunctionModuleImmigrationHandler ImmigrationHandlerModule;
		public PCBuildingFunctionModuleTransmissionHandler TransmissionHandlerModule;
		public PCBuildingFunctionModuleExpeditionHandler ExpeditionHandlerModule;

		public PCBuildingFunctionModuleImmigrationHandler GetImmigrationHandlerModule() => ImmigrationHandlerModule;
	}
}
