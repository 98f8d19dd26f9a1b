// Stand-in for the engine's UnityEngine.UI.GraphicRaycaster: lets the elements of a canvas take clicks.
namespace UnityEngine.UI
{
	public class GraphicRaycaster : Behaviour
	{
	}
}
