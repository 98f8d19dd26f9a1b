// Stand-in for TextMesh Pro's TMP_Dropdown: holds its option texts and the selected index;
// onValueChanged fires when the index changes (not when set without notify).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace TMPro
{
	public class TMP_Dropdown : MonoBehaviour
	{
		public class DropdownEvent : UnityEvent<int>
		{
		}

		int Value;

		public List<string> options { get; } = new List<string>();

		public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

		public int value
		{
			get => Value;
			set
			{
				if (Value == value) return;
				Value = value;
				onValueChanged.Invoke(value);
			}
		}

		public void ClearOptions() => options.Clear();

		public void AddOptions(List<string> texts) => options.AddRange(texts);

		public void SetValueWithoutNotify(int index) => Value = index;
	}
}
