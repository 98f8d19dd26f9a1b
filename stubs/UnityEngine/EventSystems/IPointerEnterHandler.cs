// Stand-in for the engine's UnityEngine.EventSystems.IPointerEnterHandler: a UI element told when the pointer enters it.
namespace UnityEngine.EventSystems
{
	public interface IPointerEnterHandler
	{
		void OnPointerEnter(PointerEventData eventData);
	}
}
