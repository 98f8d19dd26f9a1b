// Stand-in for the engine's UnityEngine.Sprite: a blank placeholder that has only its name.
namespace UnityEngine
{
	public class Sprite : Object
	{
	}
}
