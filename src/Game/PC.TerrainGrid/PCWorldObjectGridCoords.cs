using UnityEngine;
using VM;

namespace PC.TerrainGrid
{
	/// <summary>Where a world object stands on the grid: its centre tile's position.</summary>
	public class PCWorldObjectGridCoords : VMSerializableScriptableObject
	{
		public Vector2Int CenterTileGridPosition;
	}
}
