// Stand-in for DOTween's shortcut extensions: tweens of engine values, playing at once.
using UnityEngine;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
			DOTween.Play(new Tweener(() => target.alpha, value => target.alpha = value, endValue, duration));

		/// <summary>
		/// Unlike DOTween's DOLocalMoveY, this stub takes no snapping argument, so the y value is
		/// never rounded to whole numbers.
		/// </summary>
		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) =>
			DOTween.Play(new Tweener(() => target.localPosition.y, value =>
			{
				var position = target.localPosition;
				position.y = value;
				target.localPosition = position;
			}, endValue, duration));
	}
}
