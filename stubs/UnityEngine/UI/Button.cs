// Stand-in for the engine's UnityEngine.UI.Button: a clickable control; the views wire what it does.
namespace UnityEngine.UI
{
	public class Button : MonoBehaviour
	{
	}
}
