namespace PC
{
	/// <summary>A warehouse: its workers carry the city's resources.</summary>
	public class PCBuildingFunctionResourceWarehouse : PCBuildingFunctionWithWorkforces
	{
	}
}
