// Stand-in for the engine's UnityEngine.UI.Image: holds the colour and the sprite it would draw.
namespace UnityEngine.UI
{
	public class Image : MonoBehaviour
	{
		public Color color { get; set; } = Color.white;

		public Sprite sprite { get; set; }
	}
}
