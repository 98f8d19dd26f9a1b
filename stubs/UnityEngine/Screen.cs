// Stand-in for the engine's UnityEngine.Screen: the size of the game's window in pixels (a console has
// none: a full-HD window).
namespace UnityEngine
{
	public static class Screen
	{
		public static int width => 1920;

		public static int height => 1080;
	}
}
