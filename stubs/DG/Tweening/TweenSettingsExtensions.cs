// Stand-in for DOTween's TweenSettingsExtensions: the chained settings of a tween or sequence.
namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		/// <summary>With isIndependentUpdate, the tween runs on unscaled time (it plays while the game is paused).</summary>
		public static T SetUpdate<T>(this T tween, bool isIndependentUpdate) where T : Tween
		{
			tween.IgnoreTimeScale = isIndependentUpdate;
			return tween;
		}

		public static T SetLoops<T>(this T tween, int loops) where T : Tween
		{
			tween.Loops = loops;
			return tween;
		}

		public static T SetDelay<T>(this T tween, float delay) where T : Tween
		{
			tween.Delay = delay;
			return tween;
		}

		public static T SetEase<T>(this T tween, Ease ease) where T : Tween
		{
			tween.EaseType = ease;
			return tween;
		}

		public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
		{
			tween.Completed = action;
			return tween;
		}
	}
}
