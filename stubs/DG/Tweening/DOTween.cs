// Stand-in for DOTween's DOTween: makes sequences and plays every playing tween on the engine's frames,
// in unscaled time for those set so; a game that quits drops them.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		internal static readonly List<Tween> Playing = new List<Tween>();
		static readonly Dictionary<Tween, float> Elapsed = new Dictionary<Tween, float>();

		static DOTween()
		{
			Engine.EventFrameTick += Update;
			Engine.EventReset += () =>
			{
				Playing.Clear();
				Elapsed.Clear();
			};
		}

		public static Sequence Sequence() => Play(new Sequence());

		internal static T Play<T>(T tween) where T : Tween
		{
			Playing.Add(tween);
			return tween;
		}

		static void Update(float scaledSeconds, float unscaledSeconds)
		{
			foreach (var tween in Playing.ToArray())
			{
				if (tween.Killed) continue;
				float seconds = tween.IgnoreTimeScale ? unscaledSeconds : scaledSeconds;
				bool ended;
				if (tween is Sequence sequence)
				{
					ended = sequence.Advance(seconds);
				}
				else
				{
					Elapsed[tween] = Elapsed.GetValueOrDefault(tween) + seconds;
					ended = tween.PlayAt(Elapsed[tween]);
				}
				if (ended)
				{
					Playing.Remove(tween);
					Elapsed.Remove(tween);
				}
			}
		}
	}
}
