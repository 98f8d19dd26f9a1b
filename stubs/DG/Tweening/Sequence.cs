// Stand-in for DOTween's Sequence: tweens on one timeline. Append puts a tween at the end of the
// timeline, Join at the same start as the tween added before it; each tween's own delay counts from its
// start. With loops (-1: forever) the timeline plays again from its start.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
	public class Sequence : Tween
	{
		readonly List<(float Start, Tween Tween)> Items = new List<(float, Tween)>();
		float LastStart, End, Elapsed;
		int LoopsDone;

		internal override float Duration => End;

		public Sequence Append(Tween tween)
		{
			LastStart = End;
			return Insert(LastStart, tween);
		}

		public Sequence Join(Tween tween) => Insert(LastStart, tween);

		Sequence Insert(float start, Tween tween)
		{
			DOTween.Playing.Remove(tween);
			Items.Add((start, tween));
			End = Math.Max(End, start + tween.Delay + tween.Duration);
			return this;
		}

		/// <summary>Moves on by the seconds of a frame; true once every loop has ended.</summary>
		internal bool Advance(float seconds)
		{
			Elapsed += seconds;
			while (true)
			{
				bool allEnded = true;
				foreach (var item in Items.ToArray())
				{
					if (Killed) return true;
					allEnded &= item.Tween.PlayAt(Elapsed - Delay - item.Start);
				}
				if (!allEnded || Elapsed - Delay < End - 1e-4f) return false;
				if (Loops >= 0 && ++LoopsDone >= Loops)
				{
					Complete();
					return true;
				}
				Elapsed -= End + Delay;
				Delay = 0f;
				foreach (var item in Items) item.Tween.Rewind();
				if (End <= 0f) return false;
			}
		}

		internal override bool PlayAt(float time) => throw new NotSupportedException("a sequence inside a sequence");

		internal override void Rewind() => throw new NotSupportedException("a sequence inside a sequence");
	}
}
