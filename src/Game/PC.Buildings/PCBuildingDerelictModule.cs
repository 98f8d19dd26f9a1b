using System;
using UnityEngine;
using VM;

namespace PC.Buildings
{
	/// <summary>A module of a derelict: how far the crew got with it and who waits inside.</summary>
	public class PCBuildingDerelictModule : VMSerializableScriptableObject
	{
		/// <summary>The stages of a module, in order.</summary>
		public enum State
		{
			Locked,
			ApproachStarted,
			Approached,
			Scavenging,
			Scavenged
		}

		/// <summary>The module's data: how many people are to be found in it.</summary>
		[Serializable]
		public class ModuleData
		{
			public int CitizensToFound;
		}

		[SerializeField] State ModuleState;
		[SerializeField] ModuleData Data = new ModuleData();

		public ModuleData DataInstance => Data;
		public bool WasApproached => ModuleState >= State.Approached;

		public bool HasReached(State state) => ModuleState >= state;

		public bool IsDuringScavenging() => ModuleState == State.Scavenging;
	}
}
