// Stand-in for the engine's UnityEngine.Texture2D: a blank image that has only its size; nothing is
// rendered.
namespace UnityEngine
{
	public class Texture2D : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
		public TextureWrapMode wrapMode { get; set; }

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}
}
