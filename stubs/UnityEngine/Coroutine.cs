// Stand-ins for the engine's coroutine handle and yield instructions; Engine runs them on its frames.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour Owner;
		internal readonly Stack<IEnumerator> Routines = new Stack<IEnumerator>();
		internal bool Done;
		object Waiting;
		int WaitFrame;
		double WaitUntil;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Owner = owner;
			Routines.Push(routine);
		}

		internal void Wait(object instruction)
		{
			Waiting = instruction;
			WaitFrame = Engine.FrameCount;
			WaitUntil = instruction switch
			{
				WaitForSeconds wait => Engine.ScaledTime + wait.Seconds,
				WaitForSecondsRealtime wait => Engine.UnscaledTime + wait.Seconds,
				_ => 0
			};
		}

		/// <summary>Whether the wait is over in this phase of the frame.</summary>
		internal bool IsReady(bool endOfFrame) => Waiting switch
		{
			WaitForEndOfFrame _ => endOfFrame,
			_ when endOfFrame => false,
			WaitForSeconds _ => Engine.ScaledTime >= WaitUntil - 1e-6,
			WaitForSecondsRealtime _ => Engine.UnscaledTime >= WaitUntil - 1e-6,
			Coroutine other => other.Done,
			_ => Engine.FrameCount > WaitFrame
		};
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float Seconds;

		public WaitForSeconds(float seconds) => Seconds = seconds;
	}

	public sealed class WaitForSecondsRealtime : YieldInstruction
	{
		internal readonly float Seconds;

		public WaitForSecondsRealtime(float seconds) => Seconds = seconds;
	}

	/// <summary>Waits for the end of the frame, after every Update and coroutine of it.</summary>
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}
