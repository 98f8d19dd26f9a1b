// Stand-in for DOTween's TweenExtensions: controls of a tween that exists.
namespace DG.Tweening
{
	public static class TweenExtensions
	{
		/// <summary>Plays the tween towards its end, from where it is.</summary>
		public static void PlayForward(this Tween tween)
		{
			if (!tween.Killed && !DOTween.Playing.Contains(tween)) DOTween.Play(tween);
		}
	}
}
