using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PC.Logistics
{
	/// <summary>The road network: which pieces of road hold it together.</summary>
	[Serializable]
	public class RegionsController
	{
		public List<PCLogisticRoadInstance> Roads = new List<PCLogisticRoadInstance>();

		/// <summary>
		/// A piece can go when the road pieces next to it stay joined without it (or it has at most one
		/// such neighbour), so that no stretch of road is cut off.
		/// </summary>
		public bool CanRemoveConnector(PCLogisticRoadInstance road)
		{
			var others = Roads.Where(other => other && other != road && Tile(other) != null).ToList();
			var neighbours = others.Where(other => Adjacent(Tile(other), Tile(road))).ToList();
			if (neighbours.Count <= 1) return true;
			var reached = new HashSet<PCLogisticRoadInstance> { neighbours[0] };
			var open = new Queue<PCLogisticRoadInstance>(reached);
			while (open.Count > 0)
			{
				var current = open.Dequeue();
				foreach (var next in others.Where(other => !reached.Contains(other) && Adjacent(Tile(other), Tile(current))))
				{
					reached.Add(next);
					open.Enqueue(next);
				}
			}
			return neighbours.All(reached.Contains);
		}

		static Vector2Int? Tile(PCLogisticRoadInstance road)
		{
			var tile = road.GetStructureInstance() ? road.GetStructureInstance().CenterTile : null;
			return tile ? new Vector2Int(tile.GlobalIndex_X, tile.GlobalIndex_Y) : (Vector2Int?)null;
		}

		static bool Adjacent(Vector2Int? a, Vector2Int? b) => Math.Abs(a.Value.x - b.Value.x) + Math.Abs(a.Value.y - b.Value.y) == 1;
	}
}
