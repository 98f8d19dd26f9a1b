using System;
using System.Collections.Generic;
using VM;

namespace PC
{
	/// <summary>A service building's places for guests and the guests using them now; tells when a guest comes or goes.</summary>
	public class PCStructureContentUsageSlots : VMSerializableScriptableObject
	{
		public List<PCCitizen> ActiveUsers = new List<PCCitizen>();
		public int SlotsCount;

		public event Action<PCStructureContentUsageSlots, PCCitizen> EventUserAddedAsActive;
		public event Action<PCStructureContentUsageSlots, PCCitizen> EventUserRemoved;
		public event Action<PCStructureContentUsageSlots> EventNonSerializedAllUsersRemoved;
		public event Action<PCStructureContentUsageSlots, PCCitizen> EventNonSerializedUserReassignedAsActive;

		public void AddActiveUser(PCCitizen citizen)
		{
			ActiveUsers.Add(citizen);
			EventUserAddedAsActive?.Invoke(this, citizen);
		}
	}
}
