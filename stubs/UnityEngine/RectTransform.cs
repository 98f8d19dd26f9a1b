// Stand-in for the engine's UnityEngine.RectTransform: every stand-in game object carries one as its
// transform; its rectangle, the size it adds to what its anchors give, its anchors and pivot (points of
// the parent's and of its own rectangle, 0 to 1) and its position from the anchors.
namespace UnityEngine
{
	public class RectTransform : Transform
	{
		public Rect rect { get; set; }

		public Vector2 sizeDelta { get; set; }

		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);

		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

		public Vector2 anchoredPosition { get; set; }
	}
}
