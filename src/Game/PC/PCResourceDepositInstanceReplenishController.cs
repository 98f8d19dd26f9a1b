using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VM;

namespace PC
{
	/// <summary>
	/// Refills a renewable deposit: per resource a rate (resource id, amount, game ticks between
	/// refills) and the refills pending. A refill adds its amount up to the deposit's capacity and,
	/// while the deposit is still below it, starts the next one.
	/// </summary>
	public class PCResourceDepositInstanceReplenishController : VMSerializableScriptableObject
	{
		[SerializeField] PCResourceDepositInstance DepositInstance;
		[SerializeField] Dictionary<string, (string, int, int)> Rates = new Dictionary<string, (string, int, int)>();
		[SerializeField] Dictionary<PCResource, PCResourceReplenishEvent> Events = new Dictionary<PCResource, PCResourceReplenishEvent>();

		public PCResourceDepositInstance RelatedDepositInstance => DepositInstance;
		public Dictionary<string, (string, int, int)> ReplenishRates => Rates;
		public Dictionary<PCResource, PCResourceReplenishEvent> ReplenishEvents => Events;

		/// <summary>One game tick: pending refills count down; those due fill the deposit.</summary>
		public void Tick()
		{
			foreach (var pending in Events.ToList())
			{
				if (--pending.Value.TimeLeft > 0) continue;
				Events.Remove(pending.Key);
				var rate = Rates.Values.FirstOrDefault(found => found.Item1 == pending.Key.GetId());
				var collection = DepositInstance.ResourceDepositsCollection;
				int capacity = DepositInstance.ResourceDeposit.Asset.Data.DepositMaximumCapacity
					.Where(cap => cap.Item1 == rate.Item1).Select(cap => cap.Item2).DefaultIfEmpty(int.MaxValue).First();
				int current = collection.TryGetResourceValue(pending.Key);
				collection.AddResource(pending.Key, Mathf.Min(rate.Item2, capacity - current));
				if (collection.TryGetResourceValue(pending.Key) < capacity && rate.Item3 > 0)
				{
					Events[pending.Key] = new PCResourceReplenishEvent { TimeLeft = rate.Item3 };
				}
			}
		}
	}
}
