using System;
using System.Linq;
using UnityEngine;
using Zenject;

namespace PC
{
	/// <summary>
	/// The game's clock: the ticks passed since the run began, a day being the defaults' ticks per cycle.
	/// It runs one tick a frame while not paused; skipping a phase runs several a frame up to the next
	/// phase's start. The clock of a day starts the defaults' delayed-start share of a day after midnight.
	/// </summary>
	public class PCTimeManager : PCManagerWithState<PCTimeManagerState>
	{
		/// <summary>A frame lasts this long; a tick runs each.</summary>
		const float FrameSeconds = 0.1f;

		static int TicksPerCycle = 240;
		static float CycleDelayedStartFactor;

		/// <summary>How many ticks a frame runs while a phase is skipped.</summary>
		[SerializeField] int PhaseSkipTicksPerFrame = 10;

		[Inject] PCDefaults Defaults;
		PCCoroutineManager CoroutineManager;
		long SkipToTick = -1;

		event Action<int> EventTimeMilestoneProgressUpdated;
		public event Action EventGamePaused;
		public event Action EventGameUnpaused;

		public long CurrentTick => State.CurrentTick;

		/// <summary>True during a frame's ticks but its last.</summary>
		public bool WillBeAnotherTickInThisFrame { get; private set; }

		/// <summary>A phase can be skipped while time runs, the day has phases and no skip is under way.</summary>
		public bool CanSkipPhase => !State.IsPaused && Defaults.Data.Phases.Count > 0 && SkipToTick <= State.CurrentTick;

		[Inject]
		void Initialize(PCCoroutineManager coroutineManager)
		{
			CoroutineManager = coroutineManager;
			TicksPerCycle = Defaults.Data.BaseTicksPerCycle;
			CycleDelayedStartFactor = Defaults.Data.CycleDelayedStartFactor;
			CoroutineManager.DelayedCall(FrameSeconds, RunFrame);
		}

		/// <summary>The day the game is in, the first being day 1.</summary>
		public int GetCurrentDay() => (int)(State.CurrentTick / Defaults.Data.BaseTicksPerCycle) + 1;

		/// <summary>The time of day on the clock at that tick: hours 0 to 23 and minutes.</summary>
		public static void GetHoursAndMinutsCorespondWihTick(long tick, out int hours, out int minutes)
		{
			float dayTick = tick % TicksPerCycle + TicksPerCycle * CycleDelayedStartFactor;
			if (dayTick > TicksPerCycle) dayTick -= TicksPerCycle;
			int dayMinutes = (int)(dayTick * 24 * 60 / TicksPerCycle);
			hours = dayMinutes / 60 % 24;
			minutes = dayMinutes % 60;
		}

		/// <summary>The listener hears each tick, with the tick count.</summary>
		public void AddStateTimeMilestoneProgressUpdatedListener(Action<int> listener) => EventTimeMilestoneProgressUpdated += listener;

		public void RemoveStateTimeMilestoneProgressUpdatedListener(Action<int> listener) => EventTimeMilestoneProgressUpdated -= listener;

		public void Pause()
		{
			if (State.IsPaused) return;
			State.IsPaused = true;
			EventGamePaused?.Invoke();
		}

		/// <summary>Time runs again; byPlayer: the player resumed it (it resumes either way).</summary>
		public void Play(bool byPlayer)
		{
			if (!State.IsPaused) return;
			State.IsPaused = false;
			EventGameUnpaused?.Invoke();
		}

		/// <summary>Runs the clock fast to the start of the next phase (the next day's first after the last).</summary>
		public void SkipPhase()
		{
			if (!CanSkipPhase) return;
			long dayStart = State.CurrentTick - State.CurrentTick % TicksPerCycle;
			long phaseStart = dayStart;
			foreach (var phase in Defaults.Data.Phases.Take(Defaults.Data.Phases.Count - 1))
			{
				phaseStart += phase.Item2;
				if (phaseStart > State.CurrentTick)
				{
					SkipToTick = phaseStart;
					return;
				}
			}
			SkipToTick = dayStart + TicksPerCycle;
		}

		void RunFrame()
		{
			if (!State.IsPaused)
			{
				int ticks = SkipToTick > State.CurrentTick ? (int)Math.Min(PhaseSkipTicksPerFrame, SkipToTick - State.CurrentTick) : 1;
				State.IsUpdating = true;
				for (int i = 0; i < ticks; i++)
				{
					WillBeAnotherTickInThisFrame = i < ticks - 1;
					State.CurrentTick++;
					EventTimeMilestoneProgressUpdated?.Invoke((int)State.CurrentTick);
				}
				WillBeAnotherTickInThisFrame = false;
				State.IsUpdating = false;
			}
			CoroutineManager.DelayedCall(FrameSeconds, RunFrame);
		}
	}
}
