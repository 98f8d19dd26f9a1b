using System;
using PC.TerrainGrid;

namespace PC
{
	/// <summary>Places world objects on the grid; lights up all the resources or all the derelicts of the world view.</summary>
	public class PCWorldObjectController
	{
		public bool AllResourcesHighlighted { get; private set; }

		public bool AllDerelictsHighlighted { get; private set; }

		/// <summary>True when the tile is within range tiles (in both directions) of the coords' centre.</summary>
		public static bool IsInRange(int range, PCWorldObjectGridCoords coords, PCTerrainGridTile tile)
		{
			if (coords == null || tile == null) return false;
			var centre = coords.CenterTileGridPosition;
			return Math.Max(Math.Abs(tile.GlobalIndex_X - centre.x), Math.Abs(tile.GlobalIndex_Y - centre.y)) <= range;
		}

		public void SetHighlightAllResources(bool highlight) => AllResourcesHighlighted = highlight;

		public void SetHighlightAllDerelicts(bool highlight) => AllDerelictsHighlighted = highlight;
	}
}
