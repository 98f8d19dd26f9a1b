namespace PC.TerrainGrid
{
	/// <summary>The map grid.</summary>
	public class PCTerrainGridManager : PCManagerWithState<PCTerrainGridManagerState>
	{
	}
}
