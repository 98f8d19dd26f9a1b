// Stand-in for the VM framework's VMToggleGroup: a group of toggles that can all be turned off at once.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace VM.UI
{
	public class VMToggleGroup : MonoBehaviour
	{
		public List<Toggle> Toggles = new List<Toggle>();

		public void SetAllTogglesOff()
		{
			foreach (var toggle in Toggles) toggle.isOn = false;
		}

		/// <summary>The toggles' graphics follow their state; the stand-in draws none, so nothing is left to refresh.</summary>
		public void ForceRefreshVisualsOnToggles()
		{
		}
	}
}
