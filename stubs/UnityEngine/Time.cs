// Stand-in for the engine's UnityEngine.Time: the time scale, which the engine's frame clock runs at.
namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale
		{
			get => Engine.TimeScale;
			set => Engine.TimeScale = value;
		}
	}
}
