// Stand-in for the engine's UnityEngine.Animator: plays a state by name (from the start when the
// normalized time is 0); it keeps the state it last played, as the view would show that animation,
// and the bool parameters set on it.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		string PlayingState;
		readonly Dictionary<string, bool> Bools = new Dictionary<string, bool>();

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => PlayingState = stateName;

		public void SetBool(string name, bool value) => Bools[name] = value;

		/// <summary>The state the layer is in: the one last played.</summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(PlayingState);
	}
}
