// Stand-in for the engine's UnityEngine.Animator: plays a state by name (from the start when the
// normalized time is 0); it keeps the state it last played, as the view would show that animation.
namespace UnityEngine
{
	public class Animator : Behaviour
	{
		string PlayingState;

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => PlayingState = stateName;
	}
}
