// Stand-in for DOTween's Tween: what every tween and sequence has (delay, ease, time kind, loops,
// completion callback); DOTween runs the playing ones on the engine's frames.
using System;
using UnityEngine;

namespace DG.Tweening
{
	public abstract class Tween
	{
		internal float Delay;
		internal Ease EaseType = Ease.OutQuad;
		internal bool IgnoreTimeScale;
		internal int Loops = 1;
		internal TweenCallback Completed;
		internal bool Killed;

		/// <summary>Seconds from its start (after the delay) to its end, one loop.</summary>
		internal abstract float Duration { get; }

		/// <summary>Plays it at this many seconds since it was started (delay included); true once it has ended.</summary>
		internal abstract bool PlayAt(float time);

		/// <summary>Back to before its start, for the next loop.</summary>
		internal abstract void Rewind();

		public void Kill()
		{
			Killed = true;
			DOTween.Playing.Remove(this);
		}

		internal void Complete()
		{
			try
			{
				Completed?.Invoke();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}
}
