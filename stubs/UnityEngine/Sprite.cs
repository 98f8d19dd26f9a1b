// Stand-in for the engine's UnityEngine.Sprite: a blank placeholder that has only its name, and the
// texture and rect it was made from.
namespace UnityEngine
{
	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, name = texture?.name };
	}
}
