// Stand-in for the engine's UnityEngine.Event: the GUI event that OnGUI handles; Engine.KeyEvent sets
// it for each key that goes down or up.
namespace UnityEngine
{
	public class Event
	{
		public static Event current { get; internal set; }

		public EventType type { get; internal set; }

		public KeyCode keyCode { get; internal set; }

		public bool isKey => type == EventType.KeyDown || type == EventType.KeyUp;
	}
}
