using System;
using VM;

namespace PC.Citizens
{
	/// <summary>The citizens' day: its current phase (work, rest, leisure); tells when a day ends and when the phase changes.</summary>
	public class PCCitizenScheduleManager : VMSerializableScriptableObject
	{
		public string Phase;

		public event Action<int> EventCycle;
		public event Action<string> EventPhase;
	}
}
