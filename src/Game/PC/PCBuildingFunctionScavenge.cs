namespace PC
{
	/// <summary>A function whose workers scavenge the deposits around.</summary>
	public class PCBuildingFunctionScavenge : PCBuildingFunctionWithWorkforces
	{
	}
}
