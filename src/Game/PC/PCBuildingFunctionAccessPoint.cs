namespace PC
{
	/// <summary>A place citizens come to for a service.</summary>
	public class PCBuildingFunctionAccessPoint : PCBuildingFunctionWithWorkforces
	{
	}
}
