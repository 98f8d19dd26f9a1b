namespace PC
{
	/// <summary>A function that works one long action through (a repair, a study).</summary>
	public class PCBuildingFunctionProgressAction : PCBuildingFunctionWithWorkforces
	{
	}
}
