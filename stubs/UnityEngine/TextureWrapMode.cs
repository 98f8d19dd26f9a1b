// Stand-in for the engine's UnityEngine.TextureWrapMode: how a texture repeats past its edges.
namespace UnityEngine
{
	public enum TextureWrapMode
	{
		Clamp
	}
}
