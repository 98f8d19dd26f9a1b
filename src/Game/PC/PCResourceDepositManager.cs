using System.Collections.Generic;
using System.Linq;
using Zenject;

namespace PC
{
	/// <summary>The map's deposits; it runs their refilling, one game tick a frame.</summary>
	public class PCResourceDepositManager : PCManagerWithState<PCResourceDepositManagerState>
	{
		/// <summary>A game tick lasts one frame.</summary>
		const float TickSeconds = 0.1f;

		PCCoroutineManager CoroutineManager;

		[Inject]
		void Initialize(PCCoroutineManager coroutineManager)
		{
			CoroutineManager = coroutineManager;
			CoroutineManager.DelayedCall(TickSeconds, Tick);
		}

		void Tick()
		{
			foreach (var structure in State.DepositStructures.Where(structure => structure.GetResourceDepositInstance() && structure.GetResourceDepositInstance().IsReplenishable))
			{
				structure.GetResourceDepositInstance().ReplenishController.Tick();
			}
			CoroutineManager.DelayedCall(TickSeconds, Tick);
		}

		/// <summary>The deposit kinds of the given ids.</summary>
		public IEnumerable<PCResourceDeposit> GetFilteredDeposits(string[] depositIds) => State.Deposits.Where(deposit => depositIds.Contains(deposit.GetId()));
	}
}
