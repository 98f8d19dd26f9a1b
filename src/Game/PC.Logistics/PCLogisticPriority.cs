using System;
using UnityEngine;
using VM;
using Zenject;

namespace PC.Logistics
{
	/// <summary>
	/// How soon the city's workers and carriers take up a provider's jobs: a level (0 very low to 4
	/// very high) and a top rank (0 for none), given by the top-priority button or by moving the job in
	/// a storage's task list. A ranked job comes before every level, a higher rank first.
	/// </summary>
	public class PCLogisticPriority : VMSerializableScriptableObject
	{
		/// <summary>What a rank reads above: more than any level.</summary>
		const int RankedPriorityBase = 100;

		[SerializeField] int Level = 2;
		[SerializeField] int TopRank;
		[SerializeField] VMSerializableScriptableObject Provider;

		/// <summary>Set when a move in a task list changed this priority, so the job's row plays its highlight once.</summary>
		[NonSerialized] public bool TopPriorityModified;
		/// <summary>The manager that keeps the city's ranks; it links its priorities when it starts, and each priority registers with it.</summary>
		[NonSerialized] public PCLogisticManager LogisticManager;

		[Inject]
		void Register(PCLogisticManager manager) => manager.Register(this);

		/// <summary>What the priority belongs to: a building, a construction or deconstruction, a deposit group...</summary>
		public VMSerializableScriptableObject PriorityProvider => Provider;

		public int GetTopPriorityValue => TopRank;

		/// <summary>The level; with the rank, a ranked job reads above every level.</summary>
		public int GetPriority(bool withTopPriority = true) => withTopPriority && TopRank > 0 ? RankedPriorityBase + TopRank : Level;

		public void SetPriority(int level) => Level = level;

		/// <summary>Makes this the city's first job: one rank above the highest given.</summary>
		public void SetTopPriority() => SetTopPriority(LogisticManager.GetState().TopPriorityValue + 1);

		public void SetTopPriority(int rank)
		{
			TopRank = rank;
			LogisticManager.GetState().InvokeGlobalTopPriorityChanged();
		}

		/// <summary>True for the job holding the highest rank of the city.</summary>
		public bool IsTopPriority() => TopRank > 0 && TopRank == LogisticManager.GetState().TopPriorityValue;

		/// <summary>Tells every priority widget and task list that this priority changed.</summary>
		public void PropagatePriority() => LogisticManager.GetState().InvokeGlobalTopPriorityChanged();
	}
}
