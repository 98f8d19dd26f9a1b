namespace PC
{
	/// <summary>A police point keeping its district's crime down.</summary>
	public class PCBuildingFunctionPolicePoint : PCBuildingFunctionWithWorkforces
	{
		public PCBuildingFunctionModulePolicePointHandler PolicePointHandlerModule;

		public PCBuildingFunctionModulePolicePointHandler GetPolicePointHandlerModule() => PolicePointHandlerModule;
	}
}
