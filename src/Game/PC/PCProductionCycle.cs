using System;
using UnityEngine;
using VM;

namespace PC
{
	/// <summary>
	/// A cycle of work (a production, a building or taking-down work): its progress from 0 to 1, the
	/// points it takes, whether it runs backwards (a downgrade) and whether it is paused, by the game or
	/// by the player. Tells when its progress changes and when it ends.
	/// </summary>
	public class PCProductionCycle : VMSerializableScriptableObject
	{
		[SerializeField] float Progress;
		[SerializeField] int RequiredPoints = 100;
		[SerializeField] bool Running;
		[SerializeField] bool Paused;
		[SerializeField] bool ManuallyPaused;
		[SerializeField] bool Reverted;
		/// <summary>The cycle's progress is not shown (work that only waits).</summary>
		[SerializeField] bool HideProgress;
		/// <summary>The work past the end of the last cycle, which the next runs start with, a cycle at a time.</summary>
		float Carried;

		public event Action<float> EventNonSerializedProductionCycleValueUpdated;
		public event Action EventNonSerializedCycleRunned;

		public bool IsReverted => Reverted;
		public bool IsManuallyPaused => ManuallyPaused;

		public float GetProgress() => Progress;

		public bool IsRunning() => Running;

		public bool IsProgressHidden() => HideProgress;

		public bool IsPaused() => Paused;

		/// <summary>A new run starts from the work carried past the last one's end, up to a whole cycle.</summary>
		public void StartCycle()
		{
			Running = true;
			Progress = Mathf.Min(Carried, 1f);
			Carried -= Progress;
		}

		/// <summary>A cycle of the same points for a new building, just begun.</summary>
		public PCProductionCycle CopyStarted()
		{
			var copy = CreateInstance<PCProductionCycle>();
			copy.RequiredPoints = RequiredPoints;
			copy.HideProgress = HideProgress;
			copy.StartCycle();
			return copy;
		}

		public void ManuallyPauseProductionCycle() => Paused = ManuallyPaused = true;

		public void ManuallyUnpauseProductionCycle() => Paused = ManuallyPaused = false;

		/// <summary>
		/// Work of the given points goes in while it runs unpaused, of a cycle of its own points unless given; at 1 the
		/// cycle ends (also with no points, when the carried work made a whole cycle).
		/// </summary>
		public void AddWork(int points, int requiredPoints = 0)
		{
			if (!Running || Paused || points <= 0 && Progress < 1f) return;
			float progress = Progress + (float)points / Mathf.Max(1, requiredPoints > 0 ? requiredPoints : RequiredPoints);
			Progress = Mathf.Min(1f, progress);
			EventNonSerializedProductionCycleValueUpdated?.Invoke(Progress);
			if (Progress < 1f) return;
			Carried += progress - 1f;
			Running = false;
			EventNonSerializedCycleRunned?.Invoke();
		}
	}
}
