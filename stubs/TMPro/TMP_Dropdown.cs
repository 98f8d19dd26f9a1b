// Stand-in for TextMesh Pro's TMP_Dropdown: holds its option texts and the chosen index.
using System.Collections.Generic;
using UnityEngine;

namespace TMPro
{
	public class TMP_Dropdown : MonoBehaviour
	{
		public List<string> options { get; } = new List<string>();

		public int value { get; private set; }

		public void ClearOptions() => options.Clear();

		public void AddOptions(List<string> texts) => options.AddRange(texts);

		public void SetValueWithoutNotify(int index) => value = index;
	}
}
