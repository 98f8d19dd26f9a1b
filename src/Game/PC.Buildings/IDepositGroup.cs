using System;
using System.Collections.Generic;
using PC.Logistics;

namespace PC.Buildings
{
	/// <summary>Deposits worked together: what they hold, the priority and workers of their jobs; tells when the group is disposed of.</summary>
	public interface IDepositGroup
	{
		event Action<PCDepositGroup> EventGroupDisposed;
		event Action<PCDepositGroup> EventCurrentWorkersCountChanged;

		IReadOnlyCollection<PCResourceDepositInstance> DepositInstances { get; }
		IEnumerable<PCDepositGroup.DepositResource> Resources { get; }
		PCResourceSet ResourceSet { get; }
		PCLogisticPriority LogisticPriority { get; }
		int CurrentWorkersCount { get; }

		void SetResourceGathering(PCResource resource, bool gather, bool addIfMissing);

		void Dispose();
	}
}
