// Stand-in for the engine's UnityEngine.UI.Dropdown: holds the chosen option and fires onValueChanged
// when it changes.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Dropdown : MonoBehaviour, IPointerClickHandler
	{
		public class DropdownEvent : UnityEvent<int>
		{
		}

		int Value;

		public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

		public int value
		{
			get => Value;
			set
			{
				if (Value == value) return;
				Value = value;
				onValueChanged.Invoke(Value);
			}
		}
	}
}
