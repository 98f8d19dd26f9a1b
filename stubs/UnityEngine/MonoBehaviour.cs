// Stand-in for the engine's UnityEngine.MonoBehaviour: a scripted component with coroutines.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		/// <summary>Runs the routine at once up to its first yield; the rest runs on the frames (see Engine).</summary>
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

		/// <summary>Starts the routine that this behaviour's method of that name (of any access, without parameters) gives.</summary>
		public Coroutine StartCoroutine(string methodName)
		{
			var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
			return StartCoroutine((IEnumerator)method.Invoke(this, null));
		}

		public void StopCoroutine(Coroutine routine) => Engine.StopCoroutine(routine);

		/// <summary>Stops the coroutines started with that very routine object.</summary>
		public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, routine);
	}
}
