// Stand-in for Rewired's ActionElementMap: one binding of a map, an action to a key.
using System.Text.RegularExpressions;
using UnityEngine;

namespace Rewired
{
	public class ActionElementMap
	{
		public string actionName;
		public KeyCode keyCode;

		/// <summary>The key's name as the player reads it: "1" for Alpha1, "Left Shift" for LeftShift.</summary>
		public string elementIdentifierName => keyCode >= KeyCode.Alpha0 && keyCode <= KeyCode.Alpha9
			? (keyCode - KeyCode.Alpha0).ToString()
			: Regex.Replace(keyCode.ToString(), "(?<=[a-z])(?=[A-Z0-9])", " ");

		internal ActionElementMap Copy() => (ActionElementMap)MemberwiseClone();
	}
}
