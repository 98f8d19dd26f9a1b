// Stand-in for the engine's UnityEngine.EventSystems.IPointerExitHandler: a UI element told when the pointer leaves it.
namespace UnityEngine.EventSystems
{
	public interface IPointerExitHandler
	{
		void OnPointerExit(PointerEventData eventData);
	}
}
