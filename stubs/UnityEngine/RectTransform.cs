// Stand-in for the engine's UnityEngine.RectTransform: every stand-in game object carries one as its transform.
namespace UnityEngine
{
	public class RectTransform : Transform
	{
	}
}
