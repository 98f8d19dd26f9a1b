using System;
using System.Collections.Generic;
using System.Linq;
using PC.TerrainGrid;
using Zenject;

namespace PC.Logistics
{
	/// <summary>Finds the storages whose explorers can reach a flagged place.</summary>
	public class PCExploreRequestsManager : PCManagerWithState<PCExploreRequestsManagerState>
	{
		[Inject] IResourceRequestManager ResourceRequestManager;

		/// <summary>
		/// The storages within exploring range of the tile, nearest first; with onlyWithWorkers, only those
		/// with someone in their workforce, with onlyNearest, only the nearest one.
		/// </summary>
		public List<PCLogisticRequestReceiver> GetAvailableReceiversForTile(PCTerrainGridTile tile, bool onlyWithWorkers, bool onlyNearest)
		{
			var receivers = ((PCResourceRequestManager)ResourceRequestManager).GetState().Receivers
				.Where(receiver => receiver.LogisticPoint && receiver.LogisticPoint.Tile && Distance(receiver.LogisticPoint.Tile, tile) <= State.ExplorationRange)
				.Where(receiver => !onlyWithWorkers || (receiver.RelatedWorkforce && receiver.RelatedWorkforce.WorkingCitizens.Any()))
				.OrderBy(receiver => Distance(receiver.LogisticPoint.Tile, tile)).ToList();
			return onlyNearest ? receivers.Take(1).ToList() : receivers;
		}

		static int Distance(PCTerrainGridTile a, PCTerrainGridTile b) =>
			Math.Max(Math.Abs(a.GlobalIndex_X - b.GlobalIndex_X), Math.Abs(a.GlobalIndex_Y - b.GlobalIndex_Y));
	}
}
