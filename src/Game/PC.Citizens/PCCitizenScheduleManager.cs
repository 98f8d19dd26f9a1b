using System;
using VM;
using Zenject;

namespace PC.Citizens
{
	/// <summary>
	/// The citizens' day: its phases (work, leisure, rest) follow each other as the defaults list them,
	/// the day starting with the first; the last lasts to the day's end. Tells when the phase changes
	/// and when a new day begins.
	/// </summary>
	public class PCCitizenScheduleManager : VMSerializableScriptableObject
	{
		public string Phase;

		[Inject] PCDefaults Defaults;

		/// <summary>A new day began: its number, the first being 1.</summary>
		public event Action<int> EventCycle;
		public event Action<string> EventPhase;

		[Inject]
		void Initialize(PCTimeManager timeManager)
		{
			Phase = PhaseAt(timeManager.CurrentTick) ?? Phase;
			timeManager.AddStateTimeMilestoneProgressUpdatedListener(OnTick);
		}

		void OnTick(int tick)
		{
			if (tick % Defaults.Data.BaseTicksPerCycle == 0) EventCycle?.Invoke(tick / Defaults.Data.BaseTicksPerCycle + 1);
			string phase = PhaseAt(tick);
			if (phase == null || phase == Phase) return;
			Phase = phase;
			EventPhase?.Invoke(phase);
		}

		/// <summary>The phase at that tick; none when the day has no phases.</summary>
		string PhaseAt(long tick)
		{
			long dayTick = tick % Defaults.Data.BaseTicksPerCycle;
			string phase = null;
			foreach (var (id, ticks) in Defaults.Data.Phases)
			{
				phase = id;
				if (dayTick < ticks) break;
				dayTick -= ticks;
			}
			return phase;
		}
	}
}
