using System;
using System.Collections.Generic;
using Rewired;
using UnityEngine;

namespace PC.PCInput
{
	/// <summary>
	/// The game's input: the bindable actions and their keys, input contexts, the device in use and the
	/// show-shortcuts key.
	/// </summary>
	public interface IInputManager
	{
		List<PCInputActionBindingHelper> CustomizableActionsAndMapCategories { get; }

		/// <summary>The input library's player whose maps hold the bindings.</summary>
		Player GetPlayer { get; }

		bool IsJoystick { get; }

		/// <summary>Set while the quick-load key is being rebound, so quick load doesn't fire meanwhile.</summary>
		bool IsQuickLoadKeyBeingChanged { get; set; }

		/// <summary>The device in use changed: true for a joystick, false for keyboard and mouse.</summary>
		event Action<bool> EventActiveControllerChangedToJoystick;

		event Action EventShowKeyShortcutsButtonDown;
		event Action EventShowKeyShortcutsButtonUp;
		event Action EventOpenQuestsButtonDown;

		/// <summary>The go-to-last-event key went down.</summary>
		event Action EventGoToLastEventButtonDown;

		/// <summary>Binds the key to the action's primary or secondary slot; KeyCode.None clears the slot.</summary>
		void ChangeInputBinding(string actionName, KeyCode keyCode, bool isPrimary);

		void RestoreDefaultBindings();

		/// <summary>Turns the context on for as long as the owner keeps it.</summary>
		void EnableInputContext(EInputContext context, GameObject owner);

		/// <summary>Turns off the contexts that the owner turned on.</summary>
		void DisableInputContext(GameObject owner);

		/// <summary>Turns every context off: the input is back to the game's default.</summary>
		void ResetInputContext();
	}
}
