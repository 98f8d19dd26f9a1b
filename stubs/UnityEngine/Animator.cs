// Stand-in for the engine's UnityEngine.Animator: plays a state by name; it keeps the state it last
// played and from which point (normalized time), as the view would show that animation.
namespace UnityEngine
{
	public class Animator : Behaviour
	{
		string PlayingState;
		float PlayingFrom;

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			PlayingState = stateName;
			PlayingFrom = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
		}
	}
}
