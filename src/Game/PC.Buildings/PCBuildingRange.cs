using System;
using System.Collections.Generic;
using System.Linq;
using PC.TerrainGrid;

namespace PC.Buildings
{
	/// <summary>A building's ranges: the tiles around its centre that it reaches.</summary>
	public class PCBuildingRange
	{
		/// <summary>The range in tiles within which the building works.</summary>
		public struct RangeData
		{
			public int ActiveRange;
		}

		readonly PCTerrainGridTile Centre;
		readonly int Range;

		public PCBuildingRange(PCTerrainGridTile centre = null, int range = 0)
		{
			Centre = centre;
			Range = range;
		}

		/// <summary>The structures whose centre lies within the range of the map's tiles.</summary>
		public List<PCStructureInstance> GetStructureInstancesInFullRange()
		{
			var structures = new List<PCStructureInstance>();
			if (!Centre || !PCTerrainGridController.Instance) return structures;
			for (int x = Centre.GlobalIndex_X - Range; x <= Centre.GlobalIndex_X + Range; x++)
			{
				for (int y = Centre.GlobalIndex_Y - Range; y <= Centre.GlobalIndex_Y + Range; y++)
				{
					var tile = PCTerrainGridController.Instance.UnsafeGetTile(new UnityEngine.Vector2Int(x, y));
					if (tile && tile.TryGetStructure(out var structure) && structure.CenterTile == tile && !structures.Contains(structure)) structures.Add(structure);
				}
			}
			return structures;
		}
	}
}
