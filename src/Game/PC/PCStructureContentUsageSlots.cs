using System;
using System.Collections.Generic;
using UnityEngine;
using VM;

namespace PC
{
	/// <summary>A service building's places for guests, and the guests using them; tells when guests come and go.</summary>
	public class PCStructureContentUsageSlots : VMSerializableScriptableObject
	{
		public List<PCCitizen> ActiveUsers = new List<PCCitizen>();
		[SerializeField] int Slots;

		public event Action<PCStructureContentUsageSlots, PCCitizen> EventUserAddedAsActive;
		public event Action<PCStructureContentUsageSlots, PCCitizen> EventUserRemoved;
		public event Action<PCStructureContentUsageSlots> EventNonSerializedAllUsersRemoved;
		public event Action<PCStructureContentUsageSlots, PCCitizen> EventNonSerializedUserReassignedAsActive;

		public int SlotsCount => Slots;
	}
}
