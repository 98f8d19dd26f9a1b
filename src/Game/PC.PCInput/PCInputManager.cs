using System;
using System.Collections.Generic;
using System.Linq;
using Rewired;
using UnityEngine;

namespace PC.PCInput
{
	/// <summary>
	/// The game's IInputManager over the input library's player: the bindable actions read and write the
	/// keyboard maps (the map index of a binding counts among the keyboard maps only); each frame it
	/// follows the device in use, the show-shortcuts, quests and go-to-last-event keys, which are
	/// ignored while a key is being captured for a binding.
	/// </summary>
	public class PCInputManager : MonoBehaviour, IInputManager
	{
		/// <summary>The action whose key, while held, shows the key shortcuts over the buttons.</summary>
		public const string ShowKeyShortcutsAction = "ShowKeyShortcuts";
		/// <summary>The action that opens the quest window.</summary>
		public const string OpenQuestsAction = "OpenQuests";
		/// <summary>The action whose key jumps to where the newest notification happened.</summary>
		public const string GoToLastEventAction = "GoToLastEvent";

		[SerializeField] Player RewiredPlayer = new Player();
		[field: SerializeField] public List<PCInputActionBindingHelper> CustomizableActionsAndMapCategories { get; private set; } = new List<PCInputActionBindingHelper>();

		readonly List<(EInputContext Context, GameObject Owner)> InputContexts = new List<(EInputContext, GameObject)>();

		public Player GetPlayer => RewiredPlayer;
		public bool IsJoystick { get; private set; }
		public bool IsQuickLoadKeyBeingChanged { get; set; }

		public event Action<bool> EventActiveControllerChangedToJoystick;
		public event Action EventShowKeyShortcutsButtonDown;
		public event Action EventShowKeyShortcutsButtonUp;
		public event Action EventOpenQuestsButtonDown;
		public event Action EventGoToLastEventButtonDown;

		void Awake() => RefreshCurrentKeys();

		void Update()
		{
			bool joystick = RewiredPlayer.controllers.GetLastActiveControllerType() == ControllerType.Joystick;
			if (joystick != IsJoystick)
			{
				IsJoystick = joystick;
				EventActiveControllerChangedToJoystick?.Invoke(joystick);
			}
			// A context lasts as long as its owner: a destroyed owner keeps none.
			InputContexts.RemoveAll(entry => !entry.Owner);
			if (InputContexts.Any(entry => entry.Context == EInputContext.InputRemapping))
			{
				return;
			}
			if (RewiredPlayer.GetButtonDown(ShowKeyShortcutsAction)) EventShowKeyShortcutsButtonDown?.Invoke();
			if (RewiredPlayer.GetButtonUp(ShowKeyShortcutsAction)) EventShowKeyShortcutsButtonUp?.Invoke();
			if (RewiredPlayer.GetButtonDown(OpenQuestsAction)) EventOpenQuestsButtonDown?.Invoke();
			if (RewiredPlayer.GetButtonDown(GoToLastEventAction)) EventGoToLastEventButtonDown?.Invoke();
		}

		public void ChangeInputBinding(string actionName, KeyCode keyCode, bool isPrimary)
		{
			var helper = CustomizableActionsAndMapCategories.Find(h => h.ActionName == actionName);
			var binding = Binding(isPrimary ? helper.CategoryAndActionIdsPrimary : helper.CategoryAndActionIdsSecondary);
			if (binding != null) binding.keyCode = keyCode;
			RefreshCurrentKeys();
		}

		public void RestoreDefaultBindings()
		{
			RewiredPlayer.controllers.maps.LoadDefaultMaps(ControllerType.Keyboard);
			RefreshCurrentKeys();
		}

		public void EnableInputContext(EInputContext context, GameObject owner) => InputContexts.Add((context, owner));

		public void DisableInputContext(GameObject owner) => InputContexts.RemoveAll(entry => entry.Owner == owner);

		public void ResetInputContext() => InputContexts.Clear();

		void RefreshCurrentKeys()
		{
			foreach (var helper in CustomizableActionsAndMapCategories)
			{
				helper.CurrentKeyCodePrimary = Binding(helper.CategoryAndActionIdsPrimary)?.keyCode ?? KeyCode.None;
				helper.CurrentKeyCodeSecondary = Binding(helper.CategoryAndActionIdsSecondary)?.keyCode ?? KeyCode.None;
			}
		}

		/// <summary>The keyboard binding of the first map/binding index pair, or null when there is none.</summary>
		ActionElementMap Binding(Dictionary<int, int> categoryAndActionIds)
		{
			if (categoryAndActionIds.Count == 0) return null;
			var (categoryId, actionId) = categoryAndActionIds.First();
			var keyboardMaps = RewiredPlayer.controllers.maps.GetAllMaps().Where(map => map.controllerType == ControllerType.Keyboard).ToList();
			return categoryId < keyboardMaps.Count && actionId < keyboardMaps[categoryId].ButtonMaps.Count ? keyboardMaps[categoryId].ButtonMaps[actionId] : null;
		}
	}
}
