// Stand-in for the engine's player loop (no such class in the engine itself): it sends the life-cycle
// messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), runs coroutines and keeps
// the frame clock. The console player drives it: one Frame() is one frame of FrameSeconds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameSeconds = 0.1f;

		static readonly List<Behaviour> Enabled = new List<Behaviour>();
		static readonly List<ScriptableObject> EnabledAssets = new List<ScriptableObject>();
		static readonly List<Coroutine> Coroutines = new List<Coroutine>();
		static readonly Dictionary<(Type, string), MethodInfo> Messages = new Dictionary<(Type, string), MethodInfo>();

		public static int FrameCount { get; private set; }
		public static double ScaledTime { get; private set; }
		public static double UnscaledTime { get; private set; }
		public static float TimeScale = 1f;

		/// <summary>Each frame, after the coroutines: the scaled and the unscaled seconds it lasted (tweens run on it).</summary>
		internal static event Action<float, float> EventFrameTick;

		/// <summary>When the running game quits (tweens are dropped).</summary>
		internal static event Action EventReset;

		/// <summary>Quits the running game (every enabled object gets OnDisable), then starts the clock anew.</summary>
		public static void Reset()
		{
			foreach (var behaviour in Enabled.ToList()) Disable(behaviour);
			foreach (var asset in EnabledAssets.ToList()) Disable(asset);
			Coroutines.Clear();
			Input.Reset();
			EventReset?.Invoke();
			FrameCount = 0;
			ScaledTime = UnscaledTime = 0;
			TimeScale = 1f;
		}

		/// <summary>One frame: pending Starts, Update, coroutines, LateUpdate, then end-of-frame waits.</summary>
		public static void Frame()
		{
			FrameCount++;
			UnscaledTime += FrameSeconds;
			ScaledTime += FrameSeconds * TimeScale;
			Input.NextFrame();
			RunStarts();
			foreach (var behaviour in Enabled.ToList())
			{
				if (behaviour.EnableSent) Send(behaviour, "Update");
			}
			StepCoroutines(endOfFrame: false);
			foreach (var behaviour in Enabled.ToList())
			{
				if (behaviour.EnableSent) Send(behaviour, "LateUpdate");
			}
			EventFrameTick?.Invoke(FrameSeconds * TimeScale, FrameSeconds);
			StepCoroutines(endOfFrame: true);
		}

		/// <summary>
		/// A key goes down or up: the engine's input holds it for the next frame, and every enabled
		/// behaviour gets OnGUI with it as Event.current.
		/// </summary>
		public static void KeyEvent(KeyCode key, bool down)
		{
			Input.Press(key, down);
			Event.current = new Event { type = down ? EventType.KeyDown : EventType.KeyUp, keyCode = key };
			foreach (var behaviour in Enabled.ToList())
			{
				if (behaviour.EnableSent) Send(behaviour, "OnGUI");
			}
			Event.current = null;
		}

		/// <summary>Sends Start to every enabled behaviour that has not had it yet.</summary>
		public static void RunStarts()
		{
			foreach (var behaviour in Enabled.ToList())
			{
				if (behaviour.EnableSent && !behaviour.StartSent && behaviour is MonoBehaviour)
				{
					behaviour.StartSent = true;
					Send(behaviour, "Start");
				}
			}
		}

		internal static void Awake(Object target)
		{
			if (target.AwakeSent) return;
			target.AwakeSent = true;
			Send(target, "Awake");
			if (target is ScriptableObject) Enable(target);
		}

		internal static void Enable(Object target)
		{
			if (target.EnableSent || target.IsDestroyed) return;
			target.EnableSent = true;
			if (target is Behaviour behaviour) Enabled.Add(behaviour);
			if (target is ScriptableObject asset) EnabledAssets.Add(asset);
			Send(target, "OnEnable");
		}

		internal static void Disable(Object target)
		{
			if (!target.EnableSent) return;
			target.EnableSent = false;
			if (target is Behaviour behaviour) Enabled.Remove(behaviour);
			if (target is ScriptableObject asset) EnabledAssets.Remove(asset);
			Send(target, "OnDisable");
		}

		internal static void SendDestroy(Object target)
		{
			if (target.AwakeSent) Send(target, "OnDestroy");
		}

		/// <summary>Calls a message method of any access, the most derived one; an exception is logged, as the engine does.</summary>
		internal static void Send(Object target, string message)
		{
			var type = target.GetType();
			if (!Messages.TryGetValue((type, message), out var method))
			{
				for (var t = type; t != null && method == null; t = t.BaseType)
				{
					method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				}
				Messages[(type, message)] = method;
			}
			if (method == null) return;
			try
			{
				method.Invoke(target, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		/// <summary>The fields the engine serializes: public ones and [SerializeField] ones, inherited included.</summary>
		public static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsInitOnly && !field.IsNotSerialized)
						yield return field;
				}
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var coroutine = new Coroutine(owner, routine);
			Coroutines.Add(coroutine);
			Step(coroutine);
			return coroutine;
		}

		internal static void StopCoroutine(Coroutine coroutine)
		{
			if (coroutine == null) return;
			coroutine.Done = true;
			Coroutines.Remove(coroutine);
		}

		internal static void StopCoroutines(Behaviour owner)
		{
			foreach (var coroutine in Coroutines.Where(c => c.Owner == owner).ToList()) StopCoroutine(coroutine);
		}

		internal static void StopCoroutines(Behaviour owner, IEnumerator routine)
		{
			foreach (var coroutine in Coroutines.Where(c => c.Owner == owner && c.Routines.Last() == routine).ToList()) StopCoroutine(coroutine);
		}

		static void StepCoroutines(bool endOfFrame)
		{
			foreach (var coroutine in Coroutines.ToList())
			{
				if (!coroutine.Done && coroutine.IsReady(endOfFrame)) Step(coroutine);
			}
		}

		/// <summary>Runs the routine to its next wait; a yielded routine runs inside it, as the engine does.</summary>
		static void Step(Coroutine coroutine)
		{
			while (!coroutine.Done)
			{
				var routine = coroutine.Routines.Peek();
				bool moved;
				try
				{
					moved = routine.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					StopCoroutine(coroutine);
					return;
				}
				if (!moved)
				{
					coroutine.Routines.Pop();
					if (coroutine.Routines.Count == 0) StopCoroutine(coroutine);
					continue;
				}
				if (routine.Current is IEnumerator inner)
				{
					coroutine.Routines.Push(inner);
					continue;
				}
				coroutine.Wait(routine.Current);
				return;
			}
		}
	}
}
