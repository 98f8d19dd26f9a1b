using System;
using PC.Buildings;
using UnityEngine;
using VM;

namespace PC
{
	/// <summary>
	/// A point of interest the radio found: the derelict module it leads to, where its delivery stands, and
	/// whether the player has read it; tells when its state changes.
	/// </summary>
	public class PCPointOfInterestInstance : VMSerializableScriptableObject
	{
		/// <summary>Where a point of interest stands.</summary>
		public enum State
		{
			Undiscovered,
			DeliveringCommonResources,
			Recovering
		}

		/// <summary>The point's content.</summary>
		[Serializable]
		public class PointOfInterestData
		{
			public PCPointOfInterestAsset Asset;
		}

		[SerializeField] PointOfInterestData PointData = new PointOfInterestData();
		[SerializeField] State PointState;
		[SerializeField] PCBuildingDerelictModule DerelictModule;
		public bool AcknowledgedByPlayer;

		public event Action EventNonSerializedChangedState;

		public PointOfInterestData Data => PointData;
		public State CurrentState => PointState;
		public PCBuildingDerelictModule RelatedDerelictModule => DerelictModule;

		public void SetState(State state)
		{
			PointState = state;
			EventNonSerializedChangedState?.Invoke();
		}
	}
}
