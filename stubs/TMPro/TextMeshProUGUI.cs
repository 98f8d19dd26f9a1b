// Stand-in for TextMeshPro's UI text: holds its text; its preferred width takes every character as
// half an em of the font size, as a plain monospaced layout would.
using UnityEngine;

namespace TMPro
{
	public class TextMeshProUGUI : MonoBehaviour
	{
		public string text = "";
		public float fontSize = 36f;

		public float preferredWidth => (text ?? "").Length * fontSize * 0.5f;
	}
}
