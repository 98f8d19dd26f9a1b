// Stand-in for the engine's UnityEngine.MonoBehaviour: a scripted component with coroutines.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		/// <summary>Runs the routine at once up to its first yield; the rest runs on the frames (see Engine).</summary>
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

		public void StopCoroutine(Coroutine routine) => Engine.StopCoroutine(routine);

		/// <summary>Stops the coroutines started with that very routine object.</summary>
		public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, routine);

		public void StopAllCoroutines() => Engine.StopCoroutines(this);
	}
}
