// Stand-in for the engine's UnityEngine.UI.HorizontalLayoutGroup: lays its children out in a row; nothing is drawn here.
namespace UnityEngine.UI
{
	public class HorizontalLayoutGroup : MonoBehaviour
	{
	}
}
