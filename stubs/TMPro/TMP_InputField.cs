// Stand-in for TextMesh Pro's TMP_InputField: holds its text and whether it has keyboard focus;
// onValueChanged fires when the text changes (not when set without notify).
using UnityEngine;
using UnityEngine.Events;

namespace TMPro
{
	public class TMP_InputField : MonoBehaviour
	{
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		string Text = "";

		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

		public bool isFocused { get; private set; }

		public string text
		{
			get => Text;
			set
			{
				if (Text == value) return;
				Text = value;
				onValueChanged.Invoke(value);
			}
		}

		public void SetTextWithoutNotify(string value) => Text = value;

		/// <summary>Makes the field the selected UI element, which gives it keyboard focus.</summary>
		public void Select() => isFocused = true;

		public void ActivateInputField() => isFocused = true;

		public void DeactivateInputField(bool clearSelection = false) => isFocused = false;
	}
}
