// Stand-in for DOTween's Tweener: moves one value from what it is when the tween starts to its end
// value over its duration, along its ease.
using System;

namespace DG.Tweening
{
	public class Tweener : Tween
	{
		readonly Func<float> Getter;
		readonly Action<float> Setter;
		readonly float EndValue;
		readonly float Seconds;
		float StartValue;
		bool Started, Ended;

		internal Tweener(Func<float> getter, Action<float> setter, float endValue, float duration)
		{
			Getter = getter;
			Setter = setter;
			EndValue = endValue;
			Seconds = duration;
		}

		internal override float Duration => Seconds;

		internal override bool PlayAt(float time)
		{
			float local = time - Delay;
			if (Ended || local < 0f) return Ended;
			if (!Started)
			{
				// The start value is taken once; later loops replay from it.
				StartValue = Getter();
				Started = true;
			}
			float progress = Seconds <= 0f ? 1f : Math.Min(1f, local / Seconds);
			Setter(StartValue + (EndValue - StartValue) * EaseCurve.Evaluate(EaseType, progress));
			if (progress >= 1f - 1e-4f)
			{
				Ended = true;
				Complete();
			}
			return Ended;
		}

		internal override void Rewind() => Ended = false;
	}
}
