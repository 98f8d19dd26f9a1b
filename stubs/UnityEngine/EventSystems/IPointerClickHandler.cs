// Stand-in for the engine's UnityEngine.EventSystems.IPointerClickHandler: what a UI element that takes
// clicks (a button, a toggle, a dropdown, an input field) is.
namespace UnityEngine.EventSystems
{
	public interface IPointerClickHandler
	{
	}
}
