using System;
using VM;

namespace PC.Citizens
{
	/// <summary>The citizens' day: its current phase (work, rest, leisure); tells when a day ends.</summary>
	public class PCCitizenScheduleManager : VMSerializableScriptableObject
	{
		public string Phase;

		public event Action<int> EventCycle;
	}
}
