using System;
using System.Collections.Generic;
using PC.Logistics;
using UnityEngine;

namespace PC
{
	/// <summary>The states a structure is in now; tells when one is added or removed.</summary>
	[Serializable]
	public class PCStructureStatesManager
	{
		[SerializeField] List<PCStructureStateData.StructureState> States = new List<PCStructureStateData.StructureState>();

		public event Action<PCStructureStatesManager, PCStructureStateData.StructureState> StateAdded;
		public event Action<PCStructureStatesManager, PCStructureStateData.StructureState> StateRemoved;

		/// <summary>Hands the city's jobs to the storages.</summary>
		public PCResourceRequestManager RequestManager;

		public IEnumerable<PCStructureStateData.StructureState> CurrentStates => States;

		/// <summary>
		/// The storage nearest to the point that takes up jobs of the kind (every storage takes every
		/// kind); with withWorkforceOnly, only storages with a workforce; logWhenNone tells when none is found.
		/// </summary>
		public PCLogisticRequestReceiver GetClosestLogisticRequestReceiver(ERequestConstrain constrain, PCLogisticPoint point, bool withWorkforceOnly = false, bool logWhenNone = false)
		{
			var receiver = RequestManager ? RequestManager.GetClosestReceiverForLogisticPoint(point, receiverToTake => !withWorkforceOnly || receiverToTake.RelatedWorkforce) : null;
			if (!receiver && logWhenNone) Debug.Log($"No storage takes up {constrain} jobs here");
			return receiver;
		}

		/// <summary>A states manager reads as true while it exists.</summary>
		public static implicit operator bool(PCStructureStatesManager manager) => manager != null;
	}
}
