/*
 * Recalculates every electricity grid on a repeating timer: injection schedules the first tick
 * through the coroutine manager, and each tick schedules the next.
 */
using System.Collections.Generic;
using Zenject;

namespace PC
{
	/// <summary>The city's electricity grids; each reckons its balance anew each game tick.</summary>
	public class PCElectricityGridsManager : PCManagerWithState<PCElectricityGridsManagerState>
	{
		PCCoroutineManager CoroutineManager;

		public List<PCElectricityGrid> ElectricityGrids => State.ElectricityGrids;

		[Inject]
		void Initialize(PCCoroutineManager coroutineManager)
		{
			CoroutineManager = coroutineManager;
			CoroutineManager.DelayedCall(PCBuildingManager.TickSeconds, Tick);
		}

		void Tick()
		{
			foreach (var grid in ElectricityGrids) grid.Recalculate();
			// Scheduling the next tick after the recalculation keeps the chain going; without it,
			// the grids would be recalculated only once.
			CoroutineManager.DelayedCall(PCBuildingManager.TickSeconds, Tick);
		}
	}
}
