// Stand-in for the engine's UnityEngine.EventType: the kinds of GUI event (only keys here).
namespace UnityEngine
{
	public enum EventType
	{
		KeyDown,
		KeyUp
	}
}
