using System;
using PC.TerrainGrid;
using VM;

namespace PC
{
	/// <summary>A game event asset with a map tile as its argument (the camera is asked to look at a quest's tile...).</summary>
	public class PCCoreEventTerrainGridTileParameter : VMSerializableScriptableObject
	{
		public event Action<PCTerrainGridTile> Event;

		public void Invoke(PCTerrainGridTile tile) => Event?.Invoke(tile);
	}
}
