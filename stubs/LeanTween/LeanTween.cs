// Stand-in for the LeanTween library: delayed calls, run on the engine's frames in scaled time (or
// unscaled, when told to ignore the time scale); a game that quits drops them.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LeanTween
{
	static readonly List<LTDescr> Delayed = new List<LTDescr>();

	static LeanTween()
	{
		Engine.EventFrameTick += (scaled, unscaled) =>
		{
			var due = new List<LTDescr>();
			foreach (var call in Delayed)
			{
				call.Left -= call.IgnoreTimeScale ? unscaled : scaled;
				if (call.Left <= 0.0001f) due.Add(call);
			}
			Delayed.RemoveAll(due.Contains);
			due.ForEach(call => call.Callback());
		};
		Engine.EventReset += Delayed.Clear;
	}

	/// <summary>Calls back once the delay in seconds has passed.</summary>
	public static LTDescr delayedCall(float delay, Action callback)
	{
		var call = new LTDescr { Left = delay, Callback = callback };
		Delayed.Add(call);
		return call;
	}
}
