using UnityEngine;
using VM;

namespace PC.TerrainGrid
{
	/// <summary>A tile of the map: its place on the grid and the structure standing on it.</summary>
	public class PCTerrainGridTile : VMSerializableScriptableObject
	{
		public int GlobalIndex_X;
		public int GlobalIndex_Y;
		[SerializeField] PCStructureInstance Structure;

		public static bool Exist(PCTerrainGridTile tile) => tile;

		public bool TryGetStructure(out PCStructureInstance structure)
		{
			structure = Structure;
			return structure;
		}
	}
}
