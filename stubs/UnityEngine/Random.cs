// Stand-in for the engine's UnityEngine.Random: named by a using alias only; no member is called.
namespace UnityEngine
{
	public static class Random
	{
	}
}
