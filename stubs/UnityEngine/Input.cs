// Stand-in for the engine's UnityEngine.Input: the keys held now, and those that went down or up in
// this frame. The host presses keys through Engine.KeyEvent; a frame (Engine.Frame) makes the presses
// since the last frame this frame's ones.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>();
		static HashSet<KeyCode> Down = new HashSet<KeyCode>(), Up = new HashSet<KeyCode>();
		static HashSet<KeyCode> PendingDown = new HashSet<KeyCode>(), PendingUp = new HashSet<KeyCode>();

		/// <summary>The last key that went down: tells which device the player used last.</summary>
		internal static KeyCode LastKeyDown { get; private set; }

		/// <summary>Held now, or tapped since the last frame (a tap counts as held in its frame).</summary>
		public static bool GetKey(KeyCode key) => Held.Contains(key) || Down.Contains(key);

		public static bool GetKeyDown(KeyCode key) => Down.Contains(key);

		public static bool GetKeyUp(KeyCode key) => Up.Contains(key);

		internal static void Press(KeyCode key, bool down)
		{
			if (down)
			{
				Held.Add(key);
				PendingDown.Add(key);
				LastKeyDown = key;
			}
			else
			{
				Held.Remove(key);
				PendingUp.Add(key);
			}
		}

		internal static void NextFrame()
		{
			(Down, PendingDown) = (PendingDown, Down);
			(Up, PendingUp) = (PendingUp, Up);
			PendingDown.Clear();
			PendingUp.Clear();
		}

		internal static void Reset()
		{
			Held.Clear();
			Down.Clear();
			Up.Clear();
			PendingDown.Clear();
			PendingUp.Clear();
			LastKeyDown = KeyCode.None;
		}
	}
}
