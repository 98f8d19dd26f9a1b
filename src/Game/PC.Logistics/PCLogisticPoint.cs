using PC.TerrainGrid;
using VM;

namespace PC.Logistics
{
	/// <summary>A place carriers go to or leave from: its tile and the structure there, if any.</summary>
	public class PCLogisticPoint : VMSerializableScriptableObject
	{
		public PCTerrainGridTile Tile;
		public PCStructureInstance StructureInstance;
	}
}
