namespace PC.TerrainGrid
{
	/// <summary>The fog over the map's tiles.</summary>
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
	}
}
