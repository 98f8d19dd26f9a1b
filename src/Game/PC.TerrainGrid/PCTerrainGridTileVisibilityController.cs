namespace PC.TerrainGrid
{
	/// <summary>The fog over the map's tiles.</summary>
	public class PCTerrainGridTileVisibilityController
	{
		/// <summary>How much of a tile the player has seen.</summary>
		public enum Visibility
		{
			NotSeen,
			Seen
		}
	}
}
