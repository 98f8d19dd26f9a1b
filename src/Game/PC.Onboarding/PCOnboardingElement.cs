using UnityEngine;

namespace PC.Onboarding
{
	/// <summary>
	/// Marks an interface element that onboarding can highlight: its id, where its arrow points from, and
	/// what it lights up in the world view while highlighted.
	/// </summary>
	public class PCOnboardingElement : MonoBehaviour
	{
		public string ElementID;
		public bool ArrowEnabled = true;
		public EOnboardingArrowPosition ArrowPosition;
		public EOnboardingWorldViewActivation WorldViewActivation;
		public EOnboardingWorldViewObjectsType WorldViewObjectsType;
	}
}
