// Stand-in for the engine's UnityEngine.Input: the keys that went down or up in this frame. The host
// presses keys through Engine.KeyEvent; a frame (Engine.Frame) makes the presses since the last frame
// this frame's ones.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static HashSet<KeyCode> Down = new HashSet<KeyCode>(), Up = new HashSet<KeyCode>();
		static HashSet<KeyCode> PendingDown = new HashSet<KeyCode>(), PendingUp = new HashSet<KeyCode>();

		/// <summary>The last key that went down: tells which device the player used last.</summary>
		internal static KeyCode LastKeyDown { get; private set; }

		public static bool GetKeyDown(KeyCode key) => Down.Contains(key);

		public static bool GetKeyUp(KeyCode key) => Up.Contains(key);

		internal static void Press(KeyCode key, bool down)
		{
			if (down)
			{
				PendingDown.Add(key);
				LastKeyDown = key;
			}
			else
			{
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
			Down.Clear();
			Up.Clear();
			PendingDown.Clear();
			PendingUp.Clear();
			LastKeyDown = KeyCode.None;
		}
	}
}
