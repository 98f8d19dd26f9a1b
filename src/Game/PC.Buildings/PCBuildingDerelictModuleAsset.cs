using VM;

namespace PC.Buildings
{
	/// <summary>A derelict module's content asset: its table record.</summary>
	public class PCBuildingDerelictModuleAsset : VMAsset<PCDataDerelictModulesTuple>
	{
	}
}
