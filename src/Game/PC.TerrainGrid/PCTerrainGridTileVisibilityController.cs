using System;

namespace PC.TerrainGrid
{
	/// <summary>The fog over one tile of the map; tells when the tile is seen more or less.</summary>
	public class PCTerrainGridTileVisibilityController
	{
		/// <summary>How much of a tile the player has seen: never, under the fog of war, or in full.</summary>
		public enum Visibility
		{
			NotSeen,
			Undiscovered,
			HiddenInFogOfWar,
			Seen
		}

		readonly PCTerrainGridTile Tile;

		public event Action<PCTerrainGridTile, Visibility> EventVisibilityChanged;

		public PCTerrainGridTileVisibilityController(PCTerrainGridTile tile) => Tile = tile;

		/// <summary>The fog lifts from the tile or covers it again.</summary>
		public void SetVisibility(Visibility visibility)
		{
			if (Tile.Visibility == visibility) return;
			Tile.Visibility = visibility;
			EventVisibilityChanged?.Invoke(Tile, visibility);
		}
	}
}
