// Stand-in for the engine's UnityEngine.UI.Toggle: holds its on state and fires onValueChanged when it
// changes, unless set without notifying.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Toggle : MonoBehaviour, IPointerClickHandler
	{
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		bool IsOn;

		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

		public bool isOn
		{
			get => IsOn;
			set
			{
				if (IsOn == value) return;
				IsOn = value;
				onValueChanged.Invoke(IsOn);
			}
		}

		public void SetIsOnWithoutNotify(bool value) => IsOn = value;
	}
}
