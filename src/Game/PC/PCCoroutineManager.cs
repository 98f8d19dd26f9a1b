using System;
using System.Collections;
using UnityEngine;

namespace PC
{
	/// <summary>
	/// Runs delayed calls for objects that can't run coroutines themselves.
	/// </summary>
	public class PCCoroutineManager : MonoBehaviour
	{
		/// <summary>
		/// Calls the action after the delay in seconds, in game time or, with ignoreTimeScale, in real time.
		/// </summary>
		public Coroutine DelayedCall(float delay, Action action, bool ignoreTimeScale = false)
		{
			return StartCoroutine(DelayedCallRoutine(delay, action, ignoreTimeScale));
		}

		public void CancelCoroutine(Coroutine coroutine)
		{
			if (coroutine != null)
			{
				StopCoroutine(coroutine);
			}
		}

		IEnumerator DelayedCallRoutine(float delay, Action action, bool ignoreTimeScale)
		{
			if (ignoreTimeScale)
			{
				yield return new WaitForSecondsRealtime(delay);
			}
			else
			{
				yield return new WaitForSeconds(delay);
			}
			action?.Invoke();
		}
	}
}
