// Stand-in for the LeanTween library: delayed calls, run on the engine's frames in scaled time; a game
// that quits drops them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class LeanTween
{
	static readonly List<(float Left, Action Call)> Delayed = new List<(float, Action)>();

	static LeanTween()
	{
		Engine.EventFrameTick += (scaled, unscaled) =>
		{
			var due = new List<Action>();
			for (int i = 0; i < Delayed.Count; i++)
			{
				Delayed[i] = (Delayed[i].Left - scaled, Delayed[i].Call);
				if (Delayed[i].Left <= 0.0001f) due.Add(Delayed[i].Call);
			}
			Delayed.RemoveAll(entry => entry.Left <= 0.0001f);
			due.ForEach(call => call());
		};
		Engine.EventReset += Delayed.Clear;
	}

	/// <summary>Calls back once the delay in seconds has passed.</summary>
	public static void delayedCall(float delay, Action callback) => Delayed.Add((delay, callback));
}
