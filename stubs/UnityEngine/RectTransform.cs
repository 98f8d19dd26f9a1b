// Stand-in for the engine's UnityEngine.RectTransform: every stand-in game object carries one as its
// transform; its rectangle and the size it adds to what its anchors give.
namespace UnityEngine
{
	public class RectTransform : Transform
	{
		public Rect rect { get; set; }

		public Vector2 sizeDelta { get; set; }
	}
}
