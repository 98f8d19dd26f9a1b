// Stand-in for DOTween's Ease: the easing curves (those the game names) and their values.
using System;

namespace DG.Tweening
{
	public enum Ease
	{
		Linear,
		OutQuad,
		InQuint,
		OutQuint
	}

	internal static class EaseCurve
	{
		/// <summary>The eased progress for a progress t of 0..1.</summary>
		internal static float Evaluate(Ease ease, float t) => ease switch
		{
			Ease.OutQuad => 1f - (1f - t) * (1f - t),
			Ease.InQuint => (float)Math.Pow(t, 5),
			Ease.OutQuint => 1f - (float)Math.Pow(1f - t, 5),
			_ => t
		};
	}
}
