// Stand-in for the engine's UnityEngine.Random: src/ only names it in an alias, so it has no members.
namespace UnityEngine
{
	public static class Random
	{
	}
}
