namespace PC
{
	/// <summary>A pier: its transfers between districts.</summary>
	public class PCBuildingFunctionPier : PCBuildingFunctionWithWorkforces
	{
		public PCBuildingFunctionModulePierHandler PierHandlerModule;
	}
}
