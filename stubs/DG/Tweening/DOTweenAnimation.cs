// Stand-in for DOTween Pro's DOTweenAnimation: a tween set up in the inspector on a game object (found
// by its id). Here it moves the object's local position by endValueV3 over duration seconds; it is made
// paused when first asked for, and its owner plays it.
using UnityEngine;

namespace DG.Tweening
{
	public class DOTweenAnimation : MonoBehaviour
	{
		public string id = "";
		public float duration = 1f;
		public Vector3 endValueV3;

		Tween Made;

		public Tween tween => Made ??= Make();

		Tween Make()
		{
			Vector3? start = null;
			return new Tweener(() => 0f, progress =>
			{
				start ??= transform.localPosition;
				transform.localPosition = start.Value + endValueV3 * progress;
			}, 1f, duration);
		}
	}
}
