// Stand-in for the VM framework's VMToggleGroup: the toggles under it, which can all be turned off at once.
using UnityEngine;
using UnityEngine.UI;

namespace VM.UI
{
	public class VMToggleGroup : MonoBehaviour
	{
		public void SetAllTogglesOff()
		{
			foreach (var toggle in GetComponentsInChildren<Toggle>()) toggle.isOn = false;
		}

		/// <summary>The toggles' graphics follow their state; the stand-in draws none, so nothing is left to refresh.</summary>
		public void ForceRefreshVisualsOnToggles()
		{
		}
	}
}
