/*
 * Backs the controls settings screen with the input manager's customizable bindings, split into
 * four lists by UI category and rebuilt on each read. When the user picks a new key for an action,
 * one existing binding that already uses that key is cleared first, and then the key is assigned
 * to the chosen action.
 */
using PC.PCInput;
using VM.MVVM;
using Zenject;

public class PCControlsSettingsViewModel : MVVMGenericDefaultViewModel<IInputManager>
{
	[Inject] IInputManager InputManager;

	/// <summary>
	/// The outer list order (Time, Menu, Camera, Other) fixes the order of the categories, and each
	/// inner list is filtered afresh from the input manager.
	/// </summary>
	[MVVMBiding] public System.Collections.Generic.List<System.Collections.Generic.List<PCInputActionBindingHelper>> InputUICategories => new System.Collections.Generic.List<System.Collections.Generic.List<PCInputActionBindingHelper>>{ TimeBindings, MenuBindings, CameraBindings, OtherBindings};
	[MVVMBiding] public System.Collections.Generic.List<PCInputActionBindingHelper> TimeBindings => InputManager.CustomizableActionsAndMapCategories.FindAll(h=>h.UICategory == InputUICategory.Time);
	[MVVMBiding] public System.Collections.Generic.List<PCInputActionBindingHelper> MenuBindings => InputManager.CustomizableActionsAndMapCategories.FindAll(h=>h.UICategory == InputUICategory.Menu);
	[MVVMBiding] public System.Collections.Generic.List<PCInputActionBindingHelper> CameraBindings => InputManager.CustomizableActionsAndMapCategories.FindAll(h=>h.UICategory == InputUICategory.Camera);
	[MVVMBiding] public System.Collections.Generic.List<PCInputActionBindingHelper> OtherBindings => InputManager.CustomizableActionsAndMapCategories.FindAll(h=>h.UICategory == InputUICategory.Other);

	private void OnEnable()
	{
		Set(InputManager);
	}

	private void OnDisable()
	{
		InputManager.IsQuickLoadKeyBeingChanged = false;
	}

	public void OnInputActionKeyChanged( (PCInputActionBindingHelper, UnityEngine.KeyCode, bool) tuple )
	{
		// Primary slots are searched first; secondary slots are searched only when no helper holds
		// the key as primary, so at most one existing binding is cleared. Example: if the key is
		// primary on action A, A's primary becomes None before the key is applied to the chosen
		// action.
		var findHelperWithPrimaryKey = InputManager.CustomizableActionsAndMapCategories.Find(h=>h.CurrentKeyCodePrimary == tuple.Item2);
		if(findHelperWithPrimaryKey != null)
		{
			InputManager.ChangeInputBinding(findHelperWithPrimaryKey.ActionName, UnityEngine.KeyCode.None, true);
			findHelperWithPrimaryKey.HandleClearPrimaryKeyCode();
		}
		else
		{
			var findHelperWithSecondaryKey = InputManager.CustomizableActionsAndMapCategories.Find(h=>h.CurrentKeyCodeSecondary == tuple.Item2);
			if(findHelperWithSecondaryKey != null)
			{
				InputManager.ChangeInputBinding(findHelperWithSecondaryKey.ActionName, UnityEngine.KeyCode.None, false);
				findHelperWithSecondaryKey.HandleClearSecondaryKeyCode();
			}
		}
		
		// Item3 selects the primary (true) or secondary (false) slot of the chosen action.
		InputManager.ChangeInputBinding(tuple.Item1.ActionName, tuple.Item2, tuple.Item3);
	}

	public void OnRestoreDefaultBindingsButton()
	{
		InputManager.IsQuickLoadKeyBeingChanged = false;
		InputManager.RestoreDefaultBindings();
		// Notifies bindings so the category lists are reread with the restored keys.
		InvokeEventModelViewChanged();
	}
}
