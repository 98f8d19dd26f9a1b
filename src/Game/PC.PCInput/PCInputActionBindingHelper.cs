using System;
using System.Collections.Generic;
using UnityEngine;

namespace PC.PCInput
{
	/// <summary>
	/// One action that the player can bind: its name, its settings group, where its primary and secondary
	/// keys sit in the keyboard maps (map index to binding index; the first entry counts), and the keys
	/// bound now, which the input manager keeps in step with the maps.
	/// </summary>
	[Serializable]
	public class PCInputActionBindingHelper
	{
		public string ActionName;
		public string ActionNameKey;
		public InputUICategory UICategory;
		public Dictionary<int, int> CategoryAndActionIdsPrimary = new Dictionary<int, int>();
		public Dictionary<int, int> CategoryAndActionIdsSecondary = new Dictionary<int, int>();

		public KeyCode CurrentKeyCodePrimary { get; internal set; }
		public KeyCode CurrentKeyCodeSecondary { get; internal set; }

		public event Action EventActionCurrentPrimaryKeyCleared;
		public event Action EventActionCurrentSecondaryKeyCleared;

		/// <summary>Its primary key went to another action: the slot is empty now.</summary>
		public void HandleClearPrimaryKeyCode()
		{
			CurrentKeyCodePrimary = KeyCode.None;
			EventActionCurrentPrimaryKeyCleared?.Invoke();
		}

		public void HandleClearSecondaryKeyCode()
		{
			CurrentKeyCodeSecondary = KeyCode.None;
			EventActionCurrentSecondaryKeyCleared?.Invoke();
		}

		public override string ToString() => ActionName;
	}
}
