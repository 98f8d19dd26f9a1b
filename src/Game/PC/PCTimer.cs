using System;
using UnityEngine;

namespace PC
{
	/// <summary>A countdown in game ticks: how long it lasts and what is left.</summary>
	[Serializable]
	public class PCTimer
	{
		public int Duration;
		public int TimeLeft;

		/// <summary>The share of the time gone, from 0 to 1.</summary>
		public float Percent => Duration <= 0 ? 1f : 1f - Mathf.Clamp01((float)TimeLeft / Duration);

		public bool IsFinished => TimeLeft <= 0;

		/// <summary>One game tick passes.</summary>
		public void Tick()
		{
			if (TimeLeft > 0) TimeLeft--;
		}

		/// <summary>A timer reads as true while it exists.</summary>
		public static implicit operator bool(PCTimer timer) => timer != null;
	}
}
