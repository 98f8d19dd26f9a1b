// Stand-in for the engine's UnityEngine.EventSystems.PointerEventData: the pointer event handed to a
// hovered UI element (the player passes none or a fresh one).
namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
	}
}
